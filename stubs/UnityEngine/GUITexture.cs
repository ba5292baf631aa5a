// Stand-in for the Unity engine: GUITexture, a Unity-4 screen-space image.
namespace UnityEngine
{
	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset { get; set; }
		public Texture texture { get; set; }

		// As in Unity 4: centred at the transform's viewport position, the transform's scale as a fraction of the screen, plus pixelInset in pixels.
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float sw = s.x * Screen.width, sh = s.y * Screen.height;
			Rect i = pixelInset;
			return new Rect(p.x * Screen.width - sw / 2f + i.x, p.y * Screen.height - sh / 2f + i.y, sw + i.width, sh + i.height);
		}
	}
}
