// Stand-in for the Unity engine: Application, level loading and the running player's state.
namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }

		// The licence check stays in force: this is never Unity Pro.
		public static bool HasProLicense() { return false; }

		// Loaded at the end of the frame (or at the start of the next one when asked between frames).
		public static void LoadLevel(int index) { Host.RequestLoad(index, null); }
		public static void LoadLevel(string name) { Host.RequestLoad(-1, name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLoad(index, null); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.RequestLoad(-1, name); }

		// Sets Host.Quit; the scripts get OnApplicationQuit at the end of the frame.
		public static void Quit() { Host.Quit = Host.quitting = true; }

		internal static void Reset() { loadedLevel = 0; loadedLevelName = ""; }
	}
}
