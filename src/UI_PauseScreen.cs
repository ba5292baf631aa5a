/*
 * Handles the pause menu buttons. Resume and HowToPlay change Level_Manager's game state. Restart
 * reloads the current scene with an incremented restart counter. ReturnToLevelSelect loads level
 * select and clears per-level state. Each plays its sound only if one is assigned.
 */
using UnityEngine;
using Brivetia.Managers;

public class UI_PauseScreen : MonoBehaviour {
    public AudioClip sfxClick;
    public AudioClip sfxRestart;
    public AudioClip sfxLevelSelect;

    public void Resume() {
        if (sfxClick) {
            AudioManager.Instance.PlayAudioClip(sfxClick);
        }

        Level_Manager.Instance.ChangeGameState(e_GameState.INGAME);
    }

    public void Restart() {
        if (sfxRestart) {
            AudioManager.Instance.PlayAudioClip(sfxRestart);
        }

        LevelState.Reset();
        // The restart counter survives the reload, while LevelState is cleared.
        Statistics.SaveLevelRestartCounter(Statistics.GetLevelRestartCounter() + 1);

        // Time scale is set back to normal before the scene loads.
        Time.timeScale = 1.0f;
        LoadScreen.Instance.LoadLevel(Application.loadedLevelName, false);
    }

    public void HowToPlay() {
        if (sfxClick) {
            AudioManager.Instance.PlayAudioClip(sfxClick);
        }

        Level_Manager.Instance.ChangeGameState(e_GameState.INSTRUCTIONS);
    }

    public void ReturnToLevelSelect() {
        if (sfxLevelSelect) {
            AudioManager.Instance.PlayAudioClip(sfxLevelSelect);
        }

        LoadScreen.Instance.LoadLevel("Level Select", false);
        LevelState.Reset();
        Statistics.ResetLevelDeathCounter();
        Statistics.ResetLevelRestartCounter();
        Time.timeScale = 1.0f;
    }
}
