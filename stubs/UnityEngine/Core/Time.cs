// Stand-in for the Unity engine: Time on the simulated clock, Coroutine and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_RealTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static bool s_InFixedStep;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// Inside FixedUpdate deltaTime is the fixed step, as in Unity.
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_RealTime; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }

		internal static void Reset()
		{
			s_Time = s_RealTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_InFixedStep = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.s_RealTime + time; }
		public override bool keepWaiting { get { return Time.s_RealTime < m_Until - EngineHost.Epsilon; } }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A yield instruction that holds the coroutine while keepWaiting is true (checked once a frame).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		// What it waits for: a frame number, a scaled time, a fixed step, another coroutine or a custom instruction.
		internal int m_ResumeFrame;
		internal double m_ResumeTime = double.NegativeInfinity;
		internal bool m_WaitFixed;
		internal Coroutine m_WaitFor;
		internal CustomYieldInstruction m_WaitCustom;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}
	}
}
