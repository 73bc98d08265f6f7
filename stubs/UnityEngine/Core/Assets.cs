// Stand-in for the Unity engine: Resources (assets the host registered and files under the build's Resources folder)
// and the asset types TextAsset, Texture, Texture2D, Sprite, Material, AudioClip and Avatar. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineHost.s_Assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			var files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (var file in files)
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				Object o = FromFile(file);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) return o;
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		}
		// Everything in that folder (and below), or the asset at that path; sorted by name.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var found = new List<Object>();
			string prefix = path.Length == 0 ? "" : path.TrimEnd('/') + "/";
			foreach (var kv in EngineHost.s_Assets)
				if ((kv.Key == path || kv.Key.StartsWith(prefix)) && systemTypeInstance.IsInstanceOfType(kv.Value)) found.Add(kv.Value);
			string folder = Path.Combine(Root, path);
			var files = new List<string>();
			if (Directory.Exists(folder)) files.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
			string dir = Path.GetDirectoryName(folder);
			if (Directory.Exists(dir))
				foreach (var file in Directory.GetFiles(dir))
					if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(folder)) files.Add(file);
			foreach (var file in files)
			{
				Object o = FromFile(file);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) found.Add(o);
			}
			found.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return found.ToArray();
		}

		// Nothing is held that the game does not reference.
		public static void UnloadUnusedAssets() { }

		// The asset for a file by its extension (one object per file).
		static Object FromFile(string file)
		{
			if (s_Loaded.TryGetValue(file, out var cached)) return cached;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Object o;
			switch (ext)
			{
				case ".wav": case ".mp3": case ".ogg":
					o = new AudioClip(AudioClip.LengthOf(file));
					break;
				case ".png": case ".jpg": case ".jpeg":
					o = new Texture2D(File.ReadAllBytes(file), ext == ".png");
					break;
				case ".txt": case ".xml": case ".bytes": case ".plist": case ".json":
					o = new TextAsset(File.ReadAllBytes(file));
					break;
				default:
					return null;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			o.m_IsAsset = true;
			s_Loaded[file] = o;
			return o;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		readonly int m_Width, m_Height;
		readonly byte[] m_Png;

		internal Texture2D(byte[] fileBytes, bool isPng)
		{
			m_Width = m_Height = 1;
			if (isPng && fileBytes.Length >= 24)
			{
				m_Png = fileBytes;
				m_Width = ReadInt(fileBytes, 16);
				m_Height = ReadInt(fileBytes, 20);
			}
		}
		static int ReadInt(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		// Only the phones' share path asks for a JPG; the stand-in has no JPEG encoder.
		public byte[] EncodeToJPG() { throw new NotSupportedException("no JPEG encoder in the engine stand-in"); }

		// The PNG file it was loaded from, else a blank (transparent) PNG of its size.
		public byte[] EncodeToPNG()
		{
			if (m_Png != null) return (byte[])m_Png.Clone();
			int w = Math.Max(1, m_Width), h = Math.Max(1, m_Height);
			var raw = new byte[h * (w * 4 + 1)];
			var zipped = new MemoryStream();
			using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			WriteInt(ihdr, 0, w);
			WriteInt(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", zipped.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteInt(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var tail = new byte[4];
			WriteInt(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}

	// The public parameterless constructors of Sprite, Material and Avatar are the stand-in's own: the host makes
	// placeholder assets with them.
	public class Sprite : Object
	{
		public Sprite() { }
		public Texture2D texture;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			renderQueue = source.renderQueue;
		}
	}

	public class Avatar : Object
	{
		public Avatar() { }
	}

	public class AudioClip : Object
	{
		readonly float m_Length;
		internal AudioClip(float length) { m_Length = length; }

		public float length { get { return m_Length; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(frequency > 0 ? (float)lengthSamples / frequency : 0f) { name = name };
		}

		// A WAV file's length from its header; other files, or a WAV without samples, count as 1 second.
		internal static float LengthOf(string file)
		{
			if (Path.GetExtension(file).ToLowerInvariant() == ".wav")
			{
				byte[] b = File.ReadAllBytes(file);
				int byteRate = 0;
				for (int i = 12; i + 8 <= b.Length;)
				{
					string id = Encoding.ASCII.GetString(b, i, 4);
					int size = BitConverter.ToInt32(b, i + 4);
					if (id == "fmt " && i + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, i + 16);
					if (id == "data" && byteRate > 0 && size > 0) return (float)size / byteRate;
					if (size < 0) break;
					i += 8 + size + (size & 1);
				}
			}
			return 1f;
		}
	}
}
