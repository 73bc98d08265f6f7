// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode. Plain: keys and mouse come only
// from the host, through the setters marked as the stand-in's own; there are never any touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseButtons = new HashSet<int>();
		static Touch[] touches = new Touch[0];

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons.Contains(button);
		}

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		// Stand-in's own (host): the axis keeps this value until set again.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		// Stand-in's own (host): the key goes down; GetKeyDown is true until the end of the next frame.
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		// Stand-in's own (host): the mouse button is held (or released) until set again.
		public static void SetMouseButton(int button, bool held)
		{
			if (held)
				mouseButtons.Add(button);
			else
				mouseButtons.Remove(button);
		}

		// Fresh state (for EngineHost.Reset): no input at all.
		internal static void Reset()
		{
			axes.Clear();
			keysDown.Clear();
			mouseButtons.Clear();
			touches = new Touch[0];
		}

		// The end of a frame: keys that went down are no longer "down this frame".
		internal static void EndFrame()
		{
			keysDown.Clear();
		}
	}
}
