// Stand-in for the Unity engine: GUIStyle, how an IMGUI control looks.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal.background = other.normal.background;
			richText = other.richText;
		}

		public GUIStyleState normal { get; } = new GUIStyleState();
		public bool richText { get; set; }

		// Unity looks the name up in the current skin; this skin has no named styles, so a plain style answers.
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}
}
