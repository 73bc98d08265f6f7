// Stand-in for the Unity engine: immediate-mode GUI (GUI.Box, GUI.Button) and Gizmos. Plain: nothing
// is drawn; GUI.Button returns true in the frame the host clicks a button with that text.
namespace UnityEngine
{
	public static class GUI
	{
		static string clicked;

		public static void Box(Rect position, string text)
		{
		}

		// True for the first button with the clicked text drawn in the frame of the click.
		public static bool Button(Rect position, string text)
		{
			if (clicked == null || clicked != text)
				return false;
			clicked = null;
			return true;
		}

		// Stand-in's own (host): a click on the IMGUI button with this text, seen in the next OnGUI.
		public static void Click(string text)
		{
			clicked = text;
		}

		// Called by the frame loop after OnGUI each frame: the click and the frame's key presses end.
		internal static void EndFrame()
		{
			clicked = null;
			Input.EndFrame();
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
