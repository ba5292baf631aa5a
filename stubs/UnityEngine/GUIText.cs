// Stand-in for the Unity engine: GUIText, a Unity-4 screen-space text.
namespace UnityEngine
{
	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";

		// Without a real font each character counts as 8 x 16 pixels; the text hangs down-right from the transform's
		// viewport position (Unity's default upper-left anchor).
		public override Rect GetScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			float w = longest * 8f, h = lines.Length * 16f;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height - h, w, h);
		}
	}
}
