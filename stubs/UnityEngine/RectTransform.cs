// Stand-in for the Unity engine: RectTransform, the Transform of UI elements (anchors at the middle of the parent).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		// With the anchors together at the parent's middle, the anchored position is the local position's x and y.
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
