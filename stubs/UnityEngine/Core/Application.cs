// Stand-in for the Unity engine: Application (a desktop player, offline; OpenURL and Quit reported to the host), Debug,
// Screen and PlayerPrefs (kept in memory, saved to a file in persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer = 13, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string s_PersistentDataPath;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

		// The setter is the stand-in's own: tests and the host point it at a folder of their choice.
		public static string persistentDataPath
		{
			get
			{
				// As in Unity, the folder exists once asked for.
				return Directory.CreateDirectory(s_PersistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game")).FullName;
			}
			set
			{
				s_PersistentDataPath = value;
				PlayerPrefs.Forget();
			}
		}

		public static void OpenURL(string url) { EngineHost.Output.WriteLine("[url] " + url); }

		public static void Quit()
		{
			PlayerPrefs.Save();
			EngineHost.Output.WriteLine("[quit]");
			EngineHost.QuitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Output.WriteLine(message); }
		public static void LogError(object message) { EngineHost.Output.WriteLine("Error: " + message); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = -2;
	}

	// Keys and values in memory; Save (and Application.Quit) writes them to PlayerPrefs.txt in persistentDataPath,
	// and the first use after a start reads them back.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Forget() { s_Values = null; }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return s_Values;
				foreach (var line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					if (p[0] == "i") s_Values[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (p[0] == "f") s_Values[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else s_Values[key] = v;
				}
				return s_Values;
			}
		}

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; }

		// Stand-in's own (host): the saved keys and their values, read-only, sorted by key.
		public static IEnumerable<KeyValuePair<string, object>> All
		{
			get { var list = new List<KeyValuePair<string, object>>(Values); list.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key)); return list; }
		}

		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
