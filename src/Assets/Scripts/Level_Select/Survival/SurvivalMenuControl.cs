/*
 * Runs the survival menu scene. Awake sets the static instance, makes AreaSettings apply the
 * stored floor, blocks and sky, and wires the character switches and the edit buttons. The edit
 * buttons load the Stump scene for the chosen player's character. Escape returns to Level Select
 * unless a load is already in progress, and OnDestroy clears the instance and removes the switch
 * handlers.
 */
using UnityEngine;
using Brivetia.Managers;

public class SurvivalMenuControl : MonoBehaviour
{
    [SerializeField]
    private SwitchObject switchA;

    [SerializeField]
    private SwitchObject switchB;

    [SerializeField] 
    private AreaSettings areaSettings;

    [SerializeField] 
    private Button2D btnEditA;

    [SerializeField] 
    private Button2D btnEditB;
	
	public GameObject blocks;
    public static SurvivalMenuControl instance;
	public UnityEngine.UI.Text BestDistanceText;

	void Awake()
    {
        // DropDownList.setTextures reaches this object through instance.
        instance = this;

		areaSettings.changeFloor();
		areaSettings.changeBlocks();
		areaSettings.changeSky();

		switchA.OnSwitch += HandleCharaSwitch;
		switchB.OnSwitch += HandleCharaSwitch;

        btnEditA.OnClick += target =>
        {
            StumpController.chara = (e_Character)SurvivalSettings.GetPlayerOne();
            LoadScreen.Instance.LoadLevel("Stump");
        };

        btnEditB.OnClick += target =>
        {
            StumpController.chara = (e_Character)SurvivalSettings.GetPlayerTwo();
            LoadScreen.Instance.LoadLevel("Stump");
        };

        if ((int)SurvivalSettings.GetBlockType() == 0)
        {
            blocks.SetActive(true);
        }
        else
        {
            blocks.SetActive(false);
        }
    }

	void Start()
	{
		// The custom format rounds to two decimals and appends the text, e.g. 123.456 becomes
		// "123.46 meters".
		BestDistanceText.text = "Best Distance:\n<size=96>" + Statistics.GetTotalDistanceTravelled(true).ToString("0.00 meters") + "</size>";
    }
	
    void Update()
    {
	    // Checking IsBusy stops repeated loads while a transition is running.
	    if (!LoadScreen.IsBusy && cInput.GetButtonDown("Escape"))
	    {
	        AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip>("Audio/SFX/Wrong"));
	        LoadScreen.Instance.LoadLevel("Level Select");
	    }
    }

    /// <summary>
    /// Adds a Poke component to a switched-in character and loads its sound from a folder named
    /// after it; e.g. "X(Clone)" gives "Audio/SFX/Player Audio/X/X Poke".
    /// </summary>
    void HandleCharaSwitch (GameObject o)
    {
        var c = o.AddComponent<Poke>();
        var characterName = o.name.Replace("(Clone)", string.Empty);
        c.sfxPoke = Resources.Load<AudioClip>("Audio/SFX/Player Audio/" + characterName + "/" + characterName + " Poke");
    }

    void OnDestroy()
    {
        instance = null;

        // Null checks cover switches that may already be destroyed during teardown.
        if (switchA != null)
            switchA.OnSwitch -= HandleCharaSwitch;
        if (switchB != null)
            switchB.OnSwitch -= HandleCharaSwitch;
    }
}
