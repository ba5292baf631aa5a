using UnityEngine;

// The level-select scene's panels: the level information page and the multiplayer lobby.
public class LevelSelectUI : MonoBehaviour {
	public static LevelSelectUI instance { get; private set; }

	public LevelInformationPage levelInfoPage;
	public UI_Multiplay uiMultiplay;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		// A newer instance may already have registered; only the current one clears the field.
		if (instance == this) instance = null;
	}
}
