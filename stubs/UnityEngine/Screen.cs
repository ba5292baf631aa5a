// Stand-in for the Unity engine: Screen, the window's size and mode as the host sets them.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;

		// The modes a usual monitor offers.
		public static Resolution[] resolutions
		{
			get
			{
				int[] sizes = { 800, 600, 1024, 768, 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
				Resolution[] all = new Resolution[sizes.Length / 2];
				for (int i = 0; i < all.Length; i++) all[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1] };
				return all;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() { SetResolution(1280, 720, false); showCursor = true; }
	}
}
