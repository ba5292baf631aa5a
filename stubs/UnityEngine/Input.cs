// Stand-in for the Unity engine: Input, the keys, axes, mouse and touches that the host sets between frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Now = new HashSet<KeyCode>(), s_Before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static Touch[] s_Touches = new Touch[0];
		static string[] s_Joysticks = new string[0];
		static string s_String = "", s_Typed;

		// Host side: the state the next frame sees (a key pressed between frames is "down" in the next frame only).
		public static void SetKey(KeyCode key, bool down) { if (down) s_Held.Add(key); else s_Held.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
		public static void SetJoystickNames(string[] names) { s_Joysticks = names ?? new string[0]; }

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { return s_Touches; } set { s_Touches = value ?? new Touch[0]; } }
		public static int touchCount { get { return s_Touches.Length; } }

		// Characters typed: what the host sets is seen during the next frame, then it is empty again.
		public static string inputString { get { return s_String; } set { s_String = s_Typed = value ?? ""; } }

		public static bool GetKey(KeyCode key) { return s_Now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Now.Contains(key) && !s_Before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_Now.Contains(key) && s_Before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static bool anyKeyDown
		{
			get { foreach (KeyCode k in s_Now) if (!s_Before.Contains(k)) return true; return false; }
		}

		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static string[] GetJoystickNames() { return (string[])s_Joysticks.Clone(); }

		internal static void Snapshot()
		{
			s_Before.Clear();
			s_Before.UnionWith(s_Now);
			s_Now.Clear();
			s_Now.UnionWith(s_Held);
			s_String = s_Typed ?? "";
			s_Typed = null;
		}

		internal static void Reset()
		{
			s_Held.Clear();
			s_Now.Clear();
			s_Before.Clear();
			s_Axes.Clear();
			s_Touches = new Touch[0];
			s_Joysticks = new string[0];
			s_String = "";
			s_Typed = null;
			mousePosition = Vector3.zero;
		}
	}
}
