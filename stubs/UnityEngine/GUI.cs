// Stand-in for the Unity engine: GUI, the immediate-mode GUI; controls answer the events the host queued, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		static GUISkin s_Skin, s_DefaultSkin;
		static string s_NextName, s_Focused;
		static Vector2 s_Offset;	// where the open scroll views put the origin of the current GUI space
		static readonly Stack<Vector2> s_Offsets = new Stack<Vector2>();

		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin != null) return s_Skin;
				if (s_DefaultSkin == null) s_DefaultSkin = new GUISkin();
				return s_DefaultSkin;
			}
			set { s_Skin = value; }
		}

		public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(position, text); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Pressed(position, null); }

		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			s_Offsets.Push(s_Offset);
			s_Offset += new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { if (s_Offsets.Count > 0) s_Offset = s_Offsets.Pop(); }

		public static void SetNextControlName(string name) { s_NextName = name; }
		public static void FocusControl(string name) { s_Focused = name; }

		// Called by the frame loop once per frame after LateUpdate: callAll runs every OnGUI once per queued event, then once to repaint.
		internal static void DispatchOnGUI(Action callAll)
		{
			List<Event> events = Event.TakeQueued();
			events.Add(new Event { type = EventType.Repaint });
			foreach (Event e in events)
			{
				Event.current = e;
				s_Skin = null;	// Unity starts each OnGUI with the default skin, colours and matrix
				contentColor = Color.white;
				matrix = Matrix4x4.identity;
				s_Offset = Vector2.zero;
				s_Offsets.Clear();
				s_NextName = null;
				callAll();
			}
			Event.current = null;
		}

		// For Host.Reset: forgets queued events, focus and skin, and puts the other media statics back to their defaults.
		internal static void Reset()
		{
			Event.TakeQueued();
			s_Skin = null;
			s_Focused = s_NextName = null;
			AudioListener.volume = 1f;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			RenderSettings.fogDensity = 0.01f;
		}

		// A button answers a MouseDown event: one naming a control (Event.controlName) presses the button whose text or
		// control name it is; one without presses the button whose rect, placed by the open scroll views and GUI.matrix,
		// holds Event.mousePosition.
		internal static bool Pressed(Rect? position, string text)
		{
			string name = TakeName();
			Event e = Event.current;
			if (e == null || e.type != EventType.MouseDown) return false;
			if (e.controlName != null) return e.controlName == text || e.controlName == name;
			if (position == null) return false;
			Rect r = position.Value;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.xMin + s_Offset.x, r.yMin + s_Offset.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax + s_Offset.x, r.yMax + s_Offset.y, 0f));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y).Contains(e.mousePosition);
		}

		// A text field with keyboard focus (GUI.FocusControl on its control name) takes the character of a KeyDown event;
		// a backspace deletes, a line break is ignored (single-line field).
		internal static string Typed(string text)
		{
			string name = TakeName();
			Event e = Event.current;
			if (e == null || e.type != EventType.KeyDown || name == null || name != s_Focused || e.character == '\0') return text;
			if (e.character == '\b') return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
			return e.character == '\n' || e.character == '\r' ? text : text + e.character;
		}

		static string TakeName()
		{
			string name = s_NextName;
			s_NextName = null;
			return name;
		}
	}
}
