// Stand-in for the Unity engine: Animator, AnimatorStateInfo, AnimatorControllerParameter. Plain: the
// host gives each animator its states (name, length, loop, animation events), parameter names and a
// float condition; a trigger enters the state of its name at the animator's next update, the float
// condition moves between its two states; events are sent to the animator's object as the state's
// time passes; a state that does not loop returns to the default state (the first one given) at its end.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9
	}

	[System.Serializable]
	public class AnimatorControllerParameter
	{
		public string name;
		public AnimatorControllerParameterType type;
	}

	public struct AnimatorStateInfo
	{
		readonly string stateName;
		readonly float stateLength;

		internal AnimatorStateInfo(string name, float length)
		{
			stateName = name;
			stateLength = length;
		}

		public float length { get { return stateLength; } }

		public bool IsName(string name)
		{
			return stateName != null && stateName == name;
		}
	}

	public class Animator : Behaviour
	{
		[System.Serializable]
		class State
		{
			public string name;
			public float length;
			public bool loop;
			public (float time, string method)[] events;
		}

		// Set up by the host, copied with the object.
		[SerializeField] State[] states = new State[0];
		[SerializeField] AnimatorControllerParameter[] parameterList = new AnimatorControllerParameter[0];
		[SerializeField] string stillState, movingState;
		[SerializeField] string[] movingFloats = new string[0];

		// Running state, fresh for each copy.
		State current;
		float time;
		bool entering = true;
		string pendingTrigger;
		Dictionary<string, float> floats;
		Dictionary<string, bool> bools;

		// Stand-in's own (host setup): a state with its length in seconds, whether it loops, and its
		// animation events (time in seconds from the state's start, method sent to the object).
		// The first state given is the default state.
		public void AddState(string name, float length, bool loop, params (float time, string method)[] events)
		{
			var list = new List<State>(states);
			var sorted = new List<(float time, string method)>(events);
			sorted.Sort((a, b) => a.time.CompareTo(b.time));
			list.Add(new State { name = name, length = length, loop = loop, events = sorted.ToArray() });
			states = list.ToArray();
		}

		// Stand-in's own (host setup): a parameter the controller declares.
		public void AddParameter(string name, AnimatorControllerParameterType type)
		{
			var list = new List<AnimatorControllerParameter>(parameterList);
			list.Add(new AnimatorControllerParameter { name = name, type = type });
			parameterList = list.ToArray();
		}

		// Stand-in's own (host setup): a float condition, as a controller's transitions between two states;
		// from either, the animator enters moving while any of these floats is not 0, and still when all are 0.
		public void AddFloatCondition(string still, string moving, params string[] floats)
		{
			stillState = still;
			movingState = moving;
			movingFloats = floats;
		}

		public AnimatorControllerParameter[] parameters
		{
			get { return (AnimatorControllerParameter[])parameterList.Clone(); }
		}

		public void SetTrigger(string name)
		{
			pendingTrigger = name;
		}

		public void SetBool(string name, bool value)
		{
			if (bools == null) bools = new Dictionary<string, bool>();
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return bools != null && bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value)
		{
			if (floats == null) floats = new Dictionary<string, float>();
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return floats != null && floats.TryGetValue(name, out value) ? value : 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			State s = Current;
			return s == null ? new AnimatorStateInfo(null, 0f) : new AnimatorStateInfo(s.name, s.length);
		}

		State Current
		{
			get
			{
				if (current == null && states.Length > 0)
					Enter(states[0]);
				return current;
			}
		}

		void Enter(State s)
		{
			current = s;
			time = 0f;
			entering = true;
		}

		// Sent by the frame loop when the animator or its object turns on: it starts again from the
		// default state, as in Unity.
		void OnEnable()
		{
			current = null;
		}

		State Find(string name)
		{
			foreach (State s in states)
				if (s.name == name)
					return s;
			return null;
		}

		bool Running
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// One animator update: take the pending trigger, then let the state's time pass.
		void Advance(float dt)
		{
			if (pendingTrigger != null)
			{
				State target = Find(pendingTrigger);
				pendingTrigger = null;
				if (target != null)
					Enter(target);
			}
			State s = Current;
			if (s == null)
				return;
			if (s.name == stillState || s.name == movingState)
			{
				State target = Find(System.Array.Exists(movingFloats, f => GetFloat(f) != 0f) ? movingState : stillState);
				if (target != null && target != s)
					Enter(s = target);
			}
			float from = time;
			bool fromStart = entering;
			entering = false;
			time += dt;
			if (s.loop)
			{
				if (s.length <= 0f)
					return;
				float cycle = (float)System.Math.Floor(from / s.length) * s.length;
				for (; cycle <= time; cycle += s.length)
				{
					foreach (var e in s.events)
					{
						float at = cycle + e.time;
						if ((fromStart ? at >= from : at > from) && at <= time && !Fire(s, e.method))
							return;
					}
				}
			}
			else
			{
				foreach (var e in s.events)
				{
					if ((fromStart ? e.time >= from : e.time > from) && e.time <= time && e.time <= s.length && !Fire(s, e.method))
						return;
				}
				if (time >= s.length && current == s)
					Enter(states[0]);
			}
		}

		// Sends one event; false when the animator stopped running or left the state meanwhile.
		bool Fire(State s, string method)
		{
			gameObject.SendMessage(method);
			return Running && current == s;
		}

		// Called by the frame loop once per frame, after coroutines and Invoke.
		internal static void UpdateAll(float dt)
		{
			UnityEngine.AI.NavMeshAgent.StepAll(dt);
			foreach (Animator a in Object.FindObjectsOfType<Animator>())
				if (a.Running)
					a.Advance(dt);
		}
	}
}
