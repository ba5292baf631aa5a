// Stand-in for the Unity engine: Texture2D, an image of pixels.
namespace UnityEngine
{
	public sealed class Texture2D : Texture
	{
		readonly Color[] _pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			_pixels = new Color[width * height];
		}

		// Coordinates wrap around, as with Unity's default repeat wrap mode.
		public void SetPixel(int x, int y, Color color) { _pixels[Index(x, y)] = color; }
		public Color GetPixel(int x, int y) { return _pixels[Index(x, y)]; }

		// Unity uploads the pixels to the graphics card here; there is none.
		public void Apply() { }

		int Index(int x, int y) { return ((y % height + height) % height) * width + (x % width + width) % width; }
	}
}
