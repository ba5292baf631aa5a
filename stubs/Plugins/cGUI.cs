// Stand-in for cInput's cGUI: whether its key-binding window is showing (the window itself isn't rebuilt; the game draws its own).
public static class cGUI
{
	public static bool showingInputGUI;
}
