// The game's version: the lobby connects with it, so players only meet rooms of the same version.
public static class VersionUtility {
	public const string current = "1.0";
}
