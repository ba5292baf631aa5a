using UnityEngine;

// The story levels' settings, a data asset loaded from Resources as ItemManager is.
// Without an asset the table below is used; levels 1 and 2 have no Easy version.
public class LevelSettingsData : ScriptableObject {
	static LevelSettingsData _instance;
	public static LevelSettingsData instance {
		get {
			// Cached after the first load; the asset must be named "LevelSettingsData" under a
			// Resources folder.
			if (_instance == null)
				_instance = Resources.Load<LevelSettingsData>("LevelSettingsData");
			// With no asset, a fresh instance holding the default table below is used.
			if (_instance == null)
				_instance = CreateInstance<LevelSettingsData>();

			return _instance;
		}
	}

	/// <summary>
	/// Defaults; a loaded asset's serialized array replaces them. Keep three timings per entry,
	/// since LevelInformationPage reads three.
	/// </summary>
	public LevelSettings[] levels = {
		Level(1, LevelDifficulty.Hard, 60, 45, 35),
		Level(2, LevelDifficulty.Hard, 75, 55, 40),
		Level(3, LevelDifficulty.Easy, 90, 65, 50),
		Level(3, LevelDifficulty.Hard, 90, 65, 50),
		Level(4, LevelDifficulty.Easy, 100, 75, 55),
		Level(4, LevelDifficulty.Hard, 100, 75, 55),
		Level(5, LevelDifficulty.Easy, 110, 80, 60),
		Level(5, LevelDifficulty.Hard, 110, 80, 60),
		Level(6, LevelDifficulty.Easy, 120, 90, 70),
		Level(6, LevelDifficulty.Hard, 120, 90, 70),
		Level(7, LevelDifficulty.Easy, 130, 100, 75),
		Level(7, LevelDifficulty.Hard, 130, 100, 75),
		Level(8, LevelDifficulty.Easy, 140, 105, 80),
		Level(8, LevelDifficulty.Hard, 140, 105, 80),
		Level(9, LevelDifficulty.Easy, 150, 115, 85),
		Level(9, LevelDifficulty.Hard, 150, 115, 85),
		Level(10, LevelDifficulty.Easy, 180, 135, 100),
		Level(10, LevelDifficulty.Hard, 180, 135, 100)
	};

	// The settings of that level in that difficulty, or null where the level has no such version.
	public LevelSettings FindLevelSettings(int level, LevelDifficulty difficulty) {
		// When an entry is listed twice, the first match wins.
		for (int i = 0; i < levels.Length; i++) {
			if (levels[i].level == level && levels[i].difficulty == difficulty)
				return levels[i];
		}
		return null;
	}

	/// <summary>
	/// The params array becomes the entry's timings, replacing the default three-slot array.
	/// </summary>
	static LevelSettings Level(int level, LevelDifficulty difficulty, params float[] timings) {
		return new LevelSettings { level = level, difficulty = difficulty, timings = timings };
	}
}
