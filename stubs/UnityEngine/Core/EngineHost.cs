// Stand-in for the Unity engine: the part of the player that runs the game (frame loop, messages, timers, scene
// loading). EngineHost's public members are the stand-in's own, for the host and the tests; Unity keeps these inside.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		// One frame is 0.02 s of real time (the fixed step's length, so each frame has one fixed step at timeScale 1).
		const double FrameSeconds = 0.02;
		internal const double Epsilon = 1e-6;

		internal static bool s_AssetMode;
		internal static int s_BuildingScene;
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_PendingStart = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		internal static int s_ActiveScene = -1;
		static int s_PendingScene = -1;
		static int s_Frame;
		static double s_FixedAccumulator;

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public float rate;
		}

		// ---- host-facing members (the stand-in's own) ----

		// Where Debug.Log, OpenURL, Quit and scene loads are printed.
		public static TextWriter Output { get; set; } = Console.Out;

		// Set once Application.Quit has been called.
		public static bool QuitRequested { get; internal set; }

		// One frame, in Unity's order: scene load, FixedUpdate + physics (0.02 s steps), Update, coroutines,
		// Invoke timers, animator, LateUpdate, renderers' visibility (where Unity renders), OnGUI, end-of-frame destroys.
		public static void RunFrame()
		{
			s_Frame++;
			Time.s_UnscaledDeltaTime = (float)FrameSeconds;
			Time.s_DeltaTime = (float)(FrameSeconds * Time.timeScale);
			Time.s_RealTime += FrameSeconds;
			Time.s_Time += FrameSeconds * Time.timeScale;

			if (s_PendingScene >= 0) LoadPendingScene();
			RunStarts();

			s_FixedAccumulator += FrameSeconds * Time.timeScale;
			while (s_FixedAccumulator >= Time.fixedDeltaTime - Epsilon)
			{
				s_FixedAccumulator -= Time.fixedDeltaTime;
				RunStarts();
				Time.s_InFixedStep = true;
				SendToAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.s_InFixedStep = false;
				foreach (var co in s_Coroutines.ToArray())
					if (co.m_WaitFixed && !co.m_Done) { co.m_WaitFixed = false; Step(co); }
			}

			RunStarts();
			SendToAll("Update");
			RunCoroutines();
			RunInvokes();
			Animator.UpdateAll(Time.deltaTime);
			RunStarts();
			SendToAll("LateUpdate");
			Renderer.UpdateVisibility();
			SendToAll("OnGUI");
			GUI.EndFrame();
			RunDestroys();
		}

		// Runs frames for that many seconds of real time.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameSeconds);
			for (int i = 0; i < frames; i++) RunFrame();
		}

		// A scene the game can load by name. build makes its objects;
		// their Awake/OnEnable come after build returns, as in a loaded scene.
		public static void RegisterScene(string name, Action build)
		{
			int i = s_Scenes.FindIndex(s => s.Key == name);
			if (i >= 0) s_Scenes[i] = new KeyValuePair<string, Action>(name, build);
			else s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		// An asset Resources.Load finds under that path (no extension), e.g. a prefab made between BeginAssets/EndAssets.
		public static void RegisterAsset(string path, Object asset)
		{
			s_Assets[path] = asset;
			if (asset is GameObject go && !go.m_IsAsset) MarkAsset(go);
			asset.m_IsAsset = true;
		}

		// GameObjects made between these calls are assets (prefabs): no messages, not found by Find*.
		public static void BeginAssets() { s_AssetMode = true; }
		public static void EndAssets() { s_AssetMode = false; }

		// Forgets every object, asset, scene, timer and saved-in-memory preference; the clock starts again at 0.
		public static void Reset()
		{
			foreach (var go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_PendingStart.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Scenes.Clear();
			s_Assets.Clear();
			Resources.s_Loaded.Clear();
			s_ActiveScene = s_PendingScene = -1;
			s_Frame = 0;
			s_FixedAccumulator = 0;
			s_AssetMode = false;
			s_BuildingScene = 0;
			Time.Reset();
			Random.rng = new System.Random(1);
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Forget();
			Application.s_PersistentDataPath = null;
			QuitRequested = false;
			Output = Console.Out;
		}

		// ---- inside the stand-in ----

		static void MarkAsset(GameObject go)
		{
			go.m_IsAsset = true;
			s_Objects.Remove(go);
			foreach (var c in go.m_Components) c.m_IsAsset = true;
			foreach (var child in go.transform.m_Children) MarkAsset(child.gameObject);
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && !go.m_Building && go.activeInHierarchy) yield return go;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var go in LiveObjects())
			{
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Scene ActiveScene
		{
			get { return new Scene(s_ActiveScene < 0 ? "" : s_Scenes[s_ActiveScene].Key); }
		}

		internal static void RequestScene(string name)
		{
			int i = s_Scenes.FindIndex(s => s.Key == name);
			if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else s_PendingScene = i;
		}

		// Every object not marked DontDestroyOnLoad goes; the scene's objects are built, then awoken.
		static void LoadPendingScene()
		{
			int index = s_PendingScene;
			s_PendingScene = -1;
			foreach (var go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) DestroyNow(go);
			s_ActiveScene = index;
			Output.WriteLine("[scene] " + s_Scenes[index].Key);
			s_BuildingScene++;
			try { s_Scenes[index].Value(); }
			finally { s_BuildingScene--; }
			var made = s_Objects.FindAll(g => g.m_Deferred);
			foreach (var go in made) go.m_Deferred = false;
			foreach (var go in made) Refresh(go);
		}

		// ---- lifetime messages ----

		internal static void Refresh(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray()) Refresh(c);
			foreach (var child in go.transform.m_Children.ToArray()) Refresh(child.gameObject);
		}

		// Brings a component's messages in line with its state: Awake once its object is live, OnEnable/OnDisable as it
		// turns on or off; coroutines stop when its object goes inactive.
		internal static void Refresh(Component c)
		{
			if (c.m_Destroyed) return;
			GameObject go = c.m_GameObject;
			if (go.IsLive && !c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
				if (c.m_Destroyed) return;
			}
			bool on = go.IsLive && c.m_Awoken && c.IsEnabledForMessages;
			if (on && !c.m_EnableSent)
			{
				c.m_EnableSent = true;
				if (!c.m_Started) s_PendingStart.Add(c);
				Send(c, "OnEnable");
			}
			else if (!on && c.m_EnableSent)
			{
				c.m_EnableSent = false;
				Send(c, "OnDisable");
			}
			if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb, null);
		}

		static void RunStarts()
		{
			while (s_PendingStart.Count > 0)
			{
				var list = s_PendingStart.ToArray();
				s_PendingStart.Clear();
				foreach (var c in list)
				{
					if (c.m_Destroyed || c.m_Started || !c.m_EnableSent || DestroyDue(c)) continue;
					c.m_Started = true;
					if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
				}
			}
		}

		// A component destroyed before its first frame is gone by the frame's end and never starts.
		static bool DestroyDue(Component c)
		{
			return s_Destroys.Exists(d => d.Value <= Time.s_Time + Epsilon && (ReferenceEquals(d.Key, c) || ReferenceEquals(d.Key, c.gameObject)));
		}

		static void SendToAll(string message)
		{
			foreach (var go in s_Objects.ToArray())
			{
				if (!go.IsLive) continue;
				foreach (var c in go.m_Components.ToArray())
					if (c is Behaviour && c.m_Started && c.m_EnableSent && !c.m_Destroyed) Send(c, message);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		static void RunDestroys()
		{
			while (true)
			{
				int i = s_Destroys.FindIndex(d => d.Value <= Time.s_Time + Epsilon);
				if (i < 0) return;
				var obj = s_Destroys[i].Key;
				s_Destroys.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (var g in all)
					foreach (var c in g.m_Components.ToArray()) SendDestroyMessages(c);
				foreach (var g in all)
				{
					g.m_Destroyed = true;
					foreach (var c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, null); }
				}
				go.transform.SetParentRaw(null);
				s_Objects.RemoveAll(g => g.m_Destroyed);
			}
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				SendDestroyMessages(c);
				c.m_Destroyed = true;
				if (c is MonoBehaviour mb) StopCoroutines(mb, null);
				c.m_GameObject.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform.m_Children) Collect(child.gameObject, all);
		}

		static void SendDestroyMessages(Component c)
		{
			if (c.m_EnableSent)
			{
				c.m_EnableSent = false;
				Send(c, "OnDisable");
			}
			if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			s_Invokes.Add(new Invocation { owner = owner, name = name, time = Time.s_Time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			s_Invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(inv)) continue;
				if (inv.owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				if (Time.s_Time < inv.time - Epsilon) continue;
				if (inv.rate > 0) inv.time += inv.rate;
				else s_Invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.name, null);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				else Call(m, inv.owner, null);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (var co in s_Coroutines.ToArray())
				if (co.m_Owner == (object)owner && (methodName == null || co.m_MethodName == methodName)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			s_Coroutines.Remove(co);
		}

		static void RunCoroutines()
		{
			foreach (var co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_WaitFixed || s_Frame < co.m_ResumeFrame) continue;
				if (Time.s_Time < co.m_ResumeTime - Epsilon) continue;
				if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
				if (co.m_WaitCustom != null && co.m_WaitCustom.keepWaiting) continue;
				Step(co);
			}
		}

		// Runs the coroutine up to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			co.m_ResumeTime = double.NegativeInfinity;
			co.m_WaitFor = null;
			co.m_WaitCustom = null;
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); Finish(co); return; }
				if (co.m_Done) return;
				if (!more)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) Finish(co);
					continue;
				}
				object y = top.Current;
				co.m_ResumeFrame = s_Frame + 1;
				if (y is WaitForSeconds w) { co.m_ResumeTime = Time.s_Time + w.m_Seconds; return; }
				if (y is WaitForFixedUpdate) { co.m_WaitFixed = true; return; }
				if (y is Coroutine other) { if (other.m_Done) continue; co.m_WaitFor = other; return; }
				if (y is CustomYieldInstruction custom) { co.m_WaitCustom = custom; return; }
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				return;
			}
		}

		// ---- calling methods by name ----

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		// Instance methods of that name, most derived first, private ones and base classes' included.
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			s_Methods[(type, name)] = found;
			return found;
		}

		// A method taking the value (one parameter) or nothing.
		static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null;
			foreach (var m in Methods(type, name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; continue; }
				Type pt = ps[0].ParameterType;
				if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
			}
			return none;
		}

		static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

		// A message (Awake, Update, ...): the method of that name without parameters, if the type has one.
		internal static object Send(Component c, string message)
		{
			var key = (c.GetType(), message);
			if (!s_Messages.TryGetValue(key, out var m))
			{
				m = Array.Find(Methods(key.Item1, message), x => x.GetParameters().Length == 0);
				s_Messages[key] = m;
			}
			return m == null ? null : Call(m, c, null);
		}

		internal static object CallWithArg(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name, value);
			if (m == null) return null;
			return Call(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		// An exception in a script is printed and the game goes on, as in Unity's console.
		static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); return null; }
		}

		static void LogException(Exception e)
		{
			Output.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
