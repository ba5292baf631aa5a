using UnityEngine;

// Which story level this scene is, and its settings (target times) from LevelSettingsData.
public class LevelSettingsBehaviour : MonoBehaviour {
	public static LevelSettingsBehaviour instance { get; private set; }

	public int level;
	public LevelDifficulty difficulty;

	public LevelSettings settings {
		// Looked up on every read, so a change to level or difficulty applies at once.
		get { return LevelSettingsData.instance.FindLevelSettings(level, difficulty); }
	}

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
