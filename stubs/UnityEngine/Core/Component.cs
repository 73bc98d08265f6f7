// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (Invoke, coroutines, print).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Components forward names, tags and lookups to their GameObject, and hand enabling, Invoke
	/// timers and coroutines to EngineHost, which sends the lifetime messages.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken, m_Started, m_EnableSent;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

		// Whether OnEnable/Update may reach it besides its object being live (Behaviour: enabled).
		internal virtual bool IsEnabledForMessages { get { return true; } }

		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		/// <summary>
		/// Unlike Unity, whose SendMessage by default logs an error when no component has a
		/// matching method, this stub calls nothing and stays silent.
		/// </summary>
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineHost.Refresh(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject.activeInHierarchy; } }
		internal override bool IsEnabledForMessages { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		// Invoke timers run on scaled time, by method name (private methods included), also while disabled.
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = EngineHost.CallWithArg(this, methodName, value) as IEnumerator;
			return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }
	}
}
