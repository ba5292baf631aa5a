// Stand-in for the Unity engine: GUIElement, the Unity-4 screen-space image or text placed by its transform in viewport units.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		// In screen pixels, origin bottom-left (like Input.mousePosition).
		public virtual Rect GetScreenRect() { return new Rect(); }

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains((Vector2)screenPosition); }
	}
}
