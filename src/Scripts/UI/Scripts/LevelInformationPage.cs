/*
 * Level information panel opened from level selection. Show loads the level's easy and hard
 * settings, picks the difficulty, marks the selected difficulty button and fills in the best time
 * and three target times. The settings stay cached until Hide clears them, so SetEasy and SetHard,
 * which call Show again for the same level, reuse them. Play resets the level state and counters,
 * then loads the scene named "Level N", with " Easy" appended for easy. Escape or Back hide the
 * panel.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Brivetia.Managers;

public class LevelInformationPage : MonoBehaviour
{
    public bool isShowing { get { return gameObject.activeSelf; } }

    [Header("Component references")]
    public Text txtBestTime;
    public Text txtTime1;
    public Text txtTime2;
    public Text txtTime3;
    public Image imgBtnEasy;
    public Image imgBtnHard;

    [Header("Image references")]
    public Sprite sprEasy;
    public Sprite sprEasySelected;
    public Sprite sprHard;
    public Sprite sprHardSelected;

    [Header("Sound effects")]
    public AudioClip sfxPlay;
    public AudioClip sfxSetDifficulty;
    public AudioClip sfxBack;

    private int _level;
    private LevelDifficulty _difficulty;

    //cached for performance, cleared when hidden
    private LevelSettings _settingsEasy, _settingsHard;

    void Update()
    {
        if (isShowing && cInput.GetButtonDown("Escape"))
        {
            AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip> ("Audio/SFX/Wrong"));
            Hide();
        }
    }

    public void Hide()
    {
        // Clearing both settings makes the next Show load them again.
        _settingsHard = _settingsEasy = null;
        gameObject.SetActive(false);
    }

    public void Show(int level, LevelDifficulty difficulty)
    {
        gameObject.SetActive(true);

        // Settings are loaded only when the cache is empty, which is on the first Show or after
        // Hide.
        if (_settingsHard == null)
        {
            _settingsEasy = LevelSettingsData.instance.FindLevelSettings(level, LevelDifficulty.Easy);
            _settingsHard = LevelSettingsData.instance.FindLevelSettings(level, LevelDifficulty.Hard);
        }

        _level = level;

        // A level with no easy settings is forced to hard, and both difficulty buttons are hidden.
        if (_settingsEasy == null)
        {
            _difficulty = LevelDifficulty.Hard;
            imgBtnEasy.gameObject.SetActive(false);
            imgBtnHard.gameObject.SetActive(false);
        }
        else
        {
            _difficulty = difficulty;
            imgBtnEasy.gameObject.SetActive(true);
            imgBtnHard.gameObject.SetActive(true);

            if (_difficulty == LevelDifficulty.Easy)
            {
                imgBtnEasy.sprite = sprEasySelected;
                imgBtnHard.sprite = sprHard;
            }
            else
            {
                imgBtnEasy.sprite = sprEasy;
                imgBtnHard.sprite = sprHardSelected;
            }
        }

        UpdateInfoText();
    }

    void UpdateInfoText()
    {
        // The key matches the scene name, for example "Level 3 Easy" or "Level 3"; a stored time
        // of 0 means no record.
        float bestTime = Statistics.GetTimeForLevel("Level " + _level + (_difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty));
        if (bestTime == 0) txtBestTime.text = "No Record";
        else txtBestTime.text = FormatElapsedTime(Statistics.GetTimeForLevel("Level " + _level + (_difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty)));

        // Each settings entry must hold at least three timings.
        if (_difficulty == LevelDifficulty.Easy)
        {
            txtTime1.text = FormatElapsedTime(_settingsEasy.timings[0]);
            txtTime2.text = FormatElapsedTime(_settingsEasy.timings[1]);
            txtTime3.text = FormatElapsedTime(_settingsEasy.timings[2]);
        }
        else if (_difficulty == LevelDifficulty.Hard)
        {
            txtTime1.text = FormatElapsedTime(_settingsHard.timings[0]);
            txtTime2.text = FormatElapsedTime(_settingsHard.timings[1]);
            txtTime3.text = FormatElapsedTime(_settingsHard.timings[2]);
        }
    }

    public void Back()
    {
        AudioManager.Instance.PlayAudioClip(sfxBack);
        Hide();
    }

    public void Play()
    {
        LevelState.Reset();
        Statistics.ResetLevelDeathCounter();
        Statistics.ResetLevelRestartCounter();

        AudioManager.Instance.PlayAudioClip(sfxPlay);
        LoadScreen.Instance.LoadLevel("Level " + _level + (_difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty));
    }

    string GetLevelName()
    {
        return "Level " + _level + (_difficulty == LevelDifficulty.Easy ? " Easy" : string.Empty);
    }

    public void SetEasy()
    {
        AudioManager.Instance.PlayAudioClip(sfxSetDifficulty);
        Show (_level, LevelDifficulty.Easy);
        // Stored statically so LevelSelectButton opens the next level on the same difficulty.
        LevelSelectButton.lastSelectedDifficulty = LevelDifficulty.Easy;
    }

    public void SetHard()
    {
        AudioManager.Instance.PlayAudioClip(sfxSetDifficulty);
        Show(_level, LevelDifficulty.Hard);
        LevelSelectButton.lastSelectedDifficulty = LevelDifficulty.Hard;
    }

    /// <summary>
    /// Seconds are truncated to one decimal: 75.38 gives secs 15, mins 1 and frc 3, so "1m 15.3s",
    /// and 9.99 gives "9.9s". Minutes wrap at 60, so 3605 gives "5.0s".
    /// </summary>
    public string FormatElapsedTime(float seconds)
    {
        int secs = Mathf.FloorToInt(seconds % 60);
        int mins = Mathf.FloorToInt(seconds / 60) % 60;
        int frc = Mathf.FloorToInt((seconds % 1) * 10);

        StringBuilder output = new StringBuilder(8);

        if (mins > 0)
        {
            output.Append(mins.ToString());
            output.Append("m ");
        }

        output.Append(secs.ToString());
        output.Append('.');
        output.Append(frc.ToString());
        output.Append('s');

        return output.ToString();
    }
}
