// What a player chose on the level-complete screen of a two-player game (sent as an int; 0 is no choice yet).
public enum LevelCompleteChoice {
	/// <summary>
	/// Numbering starts at 1 because 0 is sent as no choice.
	/// </summary>
	NextLevel = 1,
	Retry = 2
}
