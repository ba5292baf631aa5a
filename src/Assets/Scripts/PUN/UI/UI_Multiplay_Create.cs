/*
 * Backs the create-room panel: it keeps selectedLevel within the levels the player has unlocked
 * and shows the choice. NextLevel wraps the level, locks difficulty to hard below level 3 and
 * updates the label. Update collects typed text and switches to the Playground level when "devpg!"
 * appears in it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using Brivetia.Utilities;

public class UI_Multiplay_Create : MonoBehaviour
{
    const int LAST_LEVEL = 10;

    public InputField txtRoomName;
    public Toggle toggleEasy;
    public Toggle toggleHard;
    public Toggle toggleLifesaver;

    public Text lblLevel;

    [System.NonSerialized]
    public int selectedLevel = 1;

    StringBuilder sb = new StringBuilder();

    void Awake()
    {
        // Runs the wrap with no step, so the label and toggles match the starting level.
        NextLevel(0);
    }

    public void NextLevel(int increment)
    {
        // The upper bound is one past the furthest completed level, capped at 10; e.g. completing
        // level 4 gives 1 to 5, and completing nothing gives 1 to 2 through the default of 1.
        this.selectedLevel = GeneralUtilities.Wrap(this.selectedLevel + increment, 1, Mathf.Min(GetFurthestLevelCompleted(1, LAST_LEVEL, 1) + 1, LAST_LEVEL));

        // Levels 1 and 2 force hard difficulty and lock both toggles.
        if (this.selectedLevel < 3)
        {
            this.toggleEasy.isOn = false;
            this.toggleHard.isOn = true;
            this.toggleEasy.interactable = this.toggleHard.interactable = false;
        }
        else
        {
            this.toggleEasy.interactable = this.toggleHard.interactable = true;
        }

        this.lblLevel.text = "Level " + selectedLevel;
    }

    int GetFurthestLevelCompleted(int first, int last, int _default = -1)
    {
        for (int i=last; i>=first; i--)
        {
            if (Statistics.GetLevelCompleted("Level " + i) ||
                Statistics.GetLevelCompleted("Level " + i + " Easy"))
            {
                return i;
            }
        }

        return _default;
    }

    void Update()
    {
        if (Input.inputString.Length > 0)
        {
            sb.Append(Input.inputString);

            if (sb.ToString().IndexOf("devpg!") > -1)
            {
                sb.Remove(0, sb.Length);
                // 999 is the value that StartGame and JoinRoom treat as the Playground.
                selectedLevel = 999;
                this.lblLevel.text = "Playground!";
            }
        }
    }
}
