// Stand-in for the Unity engine: GameObject (components, active state, tags, layers, lookups by name and tag, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GameObjects register with EngineHost unless they are made in asset mode, keep their
	/// components in a list whose first entry is the Transform, and route activation changes and
	/// added components through EngineHost.Refresh for their messages.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_Deferred;   // made while a scene is being built: messages wait until the build is over
		internal bool m_Building;   // being copied by Instantiate: no messages yet
		Transform m_Transform;

		/// <summary>
		/// Any int is taken here, whereas Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is taken here, whereas Unity rejects a tag that is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_IsAsset = EngineHost.s_AssetMode;
			m_Deferred = EngineHost.s_BuildingScene > 0;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (!m_IsAsset) EngineHost.s_Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		// Awake/OnEnable/Update reach it: active, in a scene, not waiting for its scene or copy to finish.
		internal bool IsLive
		{
			get
			{
				if (m_Destroyed || m_IsAsset || m_Deferred || m_Building || !m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.gameObject.IsLive;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			c.m_IsAsset = m_IsAsset;
			m_Components.Add(c);
		}

		internal void ReplaceTransform(Transform t)
		{
			Transform old = m_Transform;
			t.m_GameObject = this;
			t.m_IsAsset = m_IsAsset;
			t.CopyLocalFrom(old);
			m_Components[m_Components.IndexOf(old)] = t;
			m_Transform = t;
			old.m_Destroyed = true;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType != m_Transform.GetType()) ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
				return m_Transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			EngineHost.Refresh(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = new List<T>();
			Collect(this, includeInactive, all, true);
			return all.Count > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var all = new List<T>();
			Collect(this, includeInactive, all, false);
			return all.ToArray();
		}
		static bool Collect<T>(GameObject go, bool includeInactive, List<T> all, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (var c in go.m_Components)
				if (!c.m_Destroyed && c is T t) { all.Add(t); if (firstOnly) return true; }
			foreach (var child in go.m_Transform.m_Children)
				if (Collect(child.gameObject, includeInactive, all, firstOnly)) return true;
			return false;
		}

		// Calls the named method on every MonoBehaviour of this object (private methods included).
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// When no component has a matching method, nothing happens here, whereas Unity by default
		/// logs a no-receiver error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed) EngineHost.CallWithArg(c, methodName, value);
		}

		// Lookups see only active objects in the scenes (never assets).
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (var go in EngineHost.LiveObjects())
			{
				if (go.name != parts[parts.Length - 1]) continue;
				Transform t = go.m_Transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--)
				{
					t = t.m_Parent;
					ok = t != null && t.name == parts[i];
				}
				if (ok && (!name.StartsWith("/") || t.m_Parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in EngineHost.LiveObjects())
				if (go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (var go in EngineHost.LiveObjects())
				if (go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}
}
