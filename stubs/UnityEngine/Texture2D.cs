// Stand-in for the Unity engine: Texture2D, an image of pixels; nothing is drawn, so its pixels are not kept.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void SetPixel(int x, int y, Color color) { }

		// Unity uploads the pixels to the graphics card here; there is none.
		public void Apply() { }
	}
}
