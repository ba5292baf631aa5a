// The phases of a level, run by Level_Manager.
public enum e_GameState {
	START,
	INGAME,
	TALKING,
	FINISH_ANIM,
	FINISH,
	PAUSE,
	GAMEOVER,
	INSTRUCTIONS,
	/// <summary>
	/// Entered by LoadLevel just before the scene load starts.
	/// </summary>
	Loading,
	Disconnected
}
