// Stand-in for the Unity engine: GUILayout, the auto-laid-out immediate-mode GUI; nothing is laid out or drawn.
namespace UnityEngine
{
	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

		// Layout controls have no rect here: a queued MouseDown presses one by naming its text (or control name) in Event.controlName.
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(null, text); }

		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
