using UnityEngine;

// The level's panel holder: the HUD and the screens that Level_Manager switches between.
public class LevelUI : MonoBehaviour {
	/// <summary>
	/// The last LevelUI to wake wins. OnDestroy clears it only if it still refers to this one.
	/// </summary>
	public static LevelUI instance { get; private set; }

	public UI_InGame uiInGame;
	public UI_Dialogue uiDialogue;
	public UI_LevelCompleted uiLevelComplete;
	public UI_Instructions uiInstructions;
	public UI_PauseScreen uiPause;
	public UI_GameOver uiGameOver;
	public UI_Disconnected uiDisconnected;
	public AlternateMouseControl alternateMouseController;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
