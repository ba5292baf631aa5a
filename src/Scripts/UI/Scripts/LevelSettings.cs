// One story level's settings in one difficulty.
[System.Serializable]
public class LevelSettings {
	public int level;
	/// <summary>
	/// Level and difficulty together are the key FindLevelSettings matches.
	/// </summary>
	public LevelDifficulty difficulty;
	public float[] timings = new float[3]; // target times in seconds for one, two and three stars (slowest first)
}
