/*
 * Runs the in-game HUD. At start it decides whether the controls tutorial applies and shows the
 * distance counter only in survival mode, where a coroutine also recomputes distance a few times a
 * second. Tab or the button call HideOrShowControls, which flips a static flag, so the hidden or
 * shown choice carries over to later instances of this HUD, and UpdateControlsTutorial applies it
 * to the panels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_InGame : MonoBehaviour {
	public Text txtCoins, txtDeaths, txtLifes, txtDistance;
	public RectTransform uiCoins, uiDeaths, uiLifes, uiDistance;
    public UI_InGame_Tutorial uiTutorialA, uiTutorialB;
    public Text btnHideControls;

    /// <summary>
    /// Static, so it survives scene reloads and applies to each new HUD.
    /// </summary>
    private static bool _controlsHidden;
    private bool _haveControlsTutorial;

    void Start()
    {
        // The tutorial applies only to levels 0, 1 and 2 outside survival mode.
        if (Level_Manager.Instance.IsSurvivalMode
            || LevelSettingsBehaviour.instance.level > 2
            || LevelSettingsBehaviour.instance.level <= -1)
        {
            _haveControlsTutorial = false;
        }
        else
        {
            _haveControlsTutorial = true;
        }

        if(Level_Manager.Instance.IsSurvivalMode)
        {
            uiDistance.gameObject.SetActive(true);

            if(SteamFunctions.Instance != null)
            {
                // Clears the Steam distance so a new survival run starts at zero.
                SteamFunctions.Instance.DashDistanceTravelled = 0;
            }
        }
        else
        {
            uiDistance.gameObject.SetActive(false);
        }

        UpdateControlsTutorial();

        if(Level_Manager.Instance.IsSurvivalMode)
        {
            StartCoroutine(UpdateDistance());
        }
    }

    void Update()
    {
         if(_haveControlsTutorial && Input.GetKeyDown(KeyCode.Tab))
         {
             HideOrShowControls();
         }
    }

    public void HideOrShowControls()
    {
        _controlsHidden = !_controlsHidden;

         UpdateControlsTutorial();
    }

    private void UpdateControlsTutorial()
    {
        // Without a tutorial the button is hidden too, and Update ignores Tab.
        if (!_haveControlsTutorial)
        {
            uiTutorialA.gameObject.SetActive(false);
            uiTutorialB.gameObject.SetActive(false);
            btnHideControls.gameObject.SetActive(false);
            return;
        }

        if(_controlsHidden)
        {
            uiTutorialA.gameObject.SetActive(false);
            uiTutorialB.gameObject.SetActive(false);

            btnHideControls.text = "(Tab) Show Controls";
        }

        else
        {
            uiTutorialA.gameObject.SetActive(true);
            uiTutorialB.gameObject.SetActive(true);

            btnHideControls.text = "(Tab) Hide Controls";
        }
    }

    IEnumerator UpdateDistance()
    {
        // Skips one frame before the first reading.
        yield return 0;

        while (true)
        {
            if(Level_Manager.Instance.CheckGameState(e_GameState.INGAME) 
                && Level_Manager.Instance.IsSurvivalMode)
            {
                // Distance comes from the rearmost of the first two players: z = -5 gives (17 - 5)
                // / 6 = 2 m, and any z below -17 gives 0. PlayerList must hold at least two
                // entries.
                float distance =  Mathf.Max(0, 17 +
                    Mathf.Min(Level_Manager.Instance.PlayerList[0].transform.position.z,
                              Level_Manager.Instance.PlayerList[1].transform.position.z)) / 6;

                txtDistance.text = distance.ToString("0.00 m");

                if(SteamFunctions.Instance != null)
                {
                    SteamFunctions.Instance.DashDistanceTravelled = distance;
                }

                Level_Manager.Instance.SurvivalDistanceTravelled = distance;
            }

            // Refreshes every 0.2 to 0.25 seconds, chosen at random each time.
            yield return new WaitForSeconds(Random.Range(0.2f, 0.25f));
        }
    }
}
