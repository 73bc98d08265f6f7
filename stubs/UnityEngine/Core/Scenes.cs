// Stand-in for the Unity engine: SceneManager/Scene (scenes the host registered, loaded on the next frame) and LayerMask.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return EngineHost.ActiveScene; }
		// The load happens at the start of the next frame.
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
	}
}

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		// Unity's built-in layers keep their numbers; any other name gets the next free layer from 8 on, for the
		// rest of the process.
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};

		public static int NameToLayer(string layerName)
		{
			lock (s_Layers)
			{
				if (!s_Layers.TryGetValue(layerName, out int layer))
				{
					layer = 8 + s_Layers.Count - 5;
					if (layer > 31) return -1;
					s_Layers[layerName] = layer;
				}
				return layer;
			}
		}
	}
}
