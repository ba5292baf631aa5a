// A story level's difficulty; the Easy version's scene is "Level N Easy", the Hard one's "Level N".
public enum LevelDifficulty {
	/// <summary>
	/// Easy is 0, so an unset LevelDifficulty reads as Easy.
	/// </summary>
	Easy,
	Hard
}
