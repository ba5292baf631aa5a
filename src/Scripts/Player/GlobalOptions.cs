/*
 * Runs an options menu with controls, audio, video and gameplay tabs, and keeps the cInput key
 * bindings in step with the connected controller. Start fills the resolution dropdown and picks a
 * controller type from the stored "ControllerType" preference. It then writes default bindings and
 * starts coroutines that build the controls list, load saved settings into the widgets and poll
 * the first joystick once a second. A click on a binding button runs SetButton, which lets cInput
 * capture the next input and then rebuilds the list through ResetInputs. The reset buttons and a
 * newly detected PS4 pad also go through ResetInputs, which first wipes and rewrites the bindings.
 * The public setters store most toggles in PlayerPrefs at once, while slider volumes are written
 * only by SavePrefs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Brivetia.Managers;

public class GlobalOptions : MonoBehaviour {
    #region VARIABLES
    #region HEADER ITEMS
    [Header("Prefabs")]
    public GameObject ButtonPrefab; //Required for Controls Tab
    /// <summary>
    /// Used for each action label and for the controller type line; the code reads a Text, a
    /// RectTransform and an Outline from it.
    /// </summary>
    public GameObject TextPrefab; //Required for Controls Tab
    public GameObject TitleLabelsPrefab; //Required for Controls Tab

    [Header("Pages")]
    public GameObject ControlsTab;
    public GameObject GameTab;
    public GameObject AudioTab;
    public GameObject VideoTab;

    [Header("Controls Page")]
    public GameObject ScrollPanel;

    [Header("Audio Page")]
    public Toggle BgmToggle;
    public Toggle SfxToggle;
    public Slider MasterVolume;
    public Slider BgmSlider;
    public Slider SfxSlider;

    [Header("Video Page")]
    public Toggle WindowedToggle;
    /// <summary>
    /// Filled by PrepareVideoTab; each option carries its resolution as a Vector2 value, which the
    /// change listener casts back.
    /// </summary>
    public DropDownMenu ddResolutions;

    [Header("Gameplay Page")]
    public Toggle SilhouetteToggle;
    public Toggle LifeSaverToggle;
    public Toggle SpeechBubbleToggle;

    [Header("Misc.")]
    public AudioClip CloseButtonAudioClip;
    public AudioClip TabChangeAudioClip;
    public AudioClip InputButtonClickAudioClip;
    /// <summary>
    /// Enabled while the menu is shown and disabled when it is hidden; Start replaces it with the
    /// MenuButtonController's script when that exists.
    /// </summary>
    public AlternateMouseControl AlternateMouseControlScript;
    #endregion

    #region INTERNAL VARIABLES
    [HideInInspector] public ControllerType CurrentControllerType = ControllerType.Xbox360; //PS4 can never be the default
    /// <summary>
    /// Set in Awake, so if several instances exist, the last one to wake is the one ShowHideEx
    /// toggles.
    /// </summary>
    public static GlobalOptions Instance{get; private set;}
    /// <summary>
    /// Binding buttons of the current build, two per action. It is replaced with a new list each
    /// time InstantiateCGuiElements runs, so DisableButtons sees only the latest set.
    /// </summary>
    private System.Collections.Generic.List<Button> _controlButtons;
    /// <summary>
    /// True while SetButton waits for an input; this stops Update from closing the menu on Escape
    /// during a rebind.
    /// </summary>
    private bool _settingButtons;
    public bool Visible {get; private set;}

    /// <summary>
    /// Both flags are refreshed only by CheckControllerStatus, and only from the first joystick
    /// reported.
    /// </summary>
    private bool _joystickConnected;
    private bool _isPs4Controller;
    /// <summary>
    /// -1 means no ControllerType was stored when Start ran; TrackController switches to PS4
    /// bindings only while the field stays -1.
    /// </summary>
    private int _defaultControllerType;

    /// <summary>
    /// Stored in PlayerPrefs as its int value, so reordering members would change what saved
    /// choices mean. Only Xbox360 and PS4 get bindings in SetupDefaultInputs and labels in the
    /// friendly-name table.
    /// </summary>
    public enum ControllerType {
        Xbox360 = 0,
        PS4,
        Generic,
        PS3,
        Other
    }
    #endregion
    #endregion

    private void Awake() {
        Instance = this;
    }

    /// <summary>
    /// The controller type must be chosen and its bindings written before InstantiateCGuiElements
    /// reads cInput to build the rows, which is why those two steps come first.
    /// </summary>
    private void Start() {
        //Prepare video tab
        PrepareVideoTab();

        //Get default controller type from plugin (if it can't, always go with Xbox 360)
        int defaultController = SetDefaultControllerType();

        //Setup PCInput (sort of)
        SetupDefaultInputs((ControllerType)defaultController);

        //UXP
        if (MenuButtonController.Instance != null && MenuButtonController.Instance.AltMouseControlScript) {
            AlternateMouseControlScript = MenuButtonController.Instance.AltMouseControlScript;
        }

        //Setup screen
        StartCoroutine(InstantiateCGuiElements());

        //Load preferences
        StartCoroutine(LoadPrefs());

        //Periodically poll for controller connection and type
        StartCoroutine(TrackController());
    }

    /// <summary>
    /// Polls once a second. It stops when the current type is already PS4, or when a PS4 pad
    /// appears while no type was stored at startup. In that second case it rebuilds the bindings
    /// with PS4 defaults and ends, so this loop triggers the switch at most once per run.
    /// </summary>
    private IEnumerator TrackController() {
        while (true) {
            // Once PS4 bindings are active there is nothing left for this loop to detect.
            if (CurrentControllerType == ControllerType.PS4)
                yield break;

            CheckControllerStatus();

            // Any stored ControllerType blocks this switch on later launches, including the value
            // SetupDefaultInputs writes during the first launch.
            if (_isPs4Controller && _defaultControllerType == -1) {
                StartCoroutine(ResetInputs(false, ControllerType.PS4));
                break;
            }
            
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Priority is the stored type, then PS4 if the polled flags show a PS4 pad, then Xbox 360.
    /// Example: with no stored key and no PS4 flags, the field stays -1 and the method returns 0.
    /// The field therefore still records that nothing was stored, while the caller gets a usable
    /// type.
    /// </summary>
    private int SetDefaultControllerType() {
        //Priority: sticky (player can override) -> plugin-provided -> Xbox 360
        _defaultControllerType = PlayerPrefs.GetInt("ControllerType", -1);

        //Use the plugin if its connected and we are not using a sticky default
        if (_defaultControllerType == -1 && _joystickConnected && _isPs4Controller) {
            // Setting the field here also takes it off -1, so TrackController will not reset to
            // PS4 a second time.
            _defaultControllerType = (int) ControllerType.PS4;
        }

        //As a fallback, use Xbox 360
        if (_defaultControllerType == -1) {
            return (int) ControllerType.Xbox360;
        }

        return _defaultControllerType;
    }

    private void Update() {
        //If we can escape and we aren't setting buttons
        if (!_settingButtons && Visible && cInput.GetButtonDown("Escape")) {
            AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip>("Audio/SFX/Wrong"), 1);
            ShowHide();
        }
    }

    /// <summary>
    /// Lists every entry of Screen.resolutions, labelled as width x height plus an optional ratio
    /// suffix. It preselects the last entry whose size equals the current screen; with no match,
    /// index 0 stays selected.
    /// </summary>
    private void PrepareVideoTab() {
        var options = new System.Collections.Generic.List<DropDownOption>();
        var resIndex = 0;
        for (var index = 0; index < Screen.resolutions.Length; index++) {
            var res = Screen.resolutions[index];
            options.Add(new DropDownOption(res.width+" x "+res.height+GetAspectRatioString(res.width, res.height), new Vector2(res.width, res.height)));
            // Refresh rate is not compared, so when a size appears several times the later index
            // wins.
            if (res.width == Screen.width && res.height == Screen.height) {
                resIndex = index;
            }
        }

        ddResolutions.SetOptions(options);
        ddResolutions.selectedIndex = resIndex;
        // Screen.fullScreen is passed through unchanged, so picking a size never switches between
        // windowed and fullscreen.
        ddResolutions.onChange.AddListener(delegate {
            Debug.Log(ddResolutions.value);
            var selectedResolution = (Vector2)ddResolutions.value;
            Screen.SetResolution((int) selectedResolution.x, (int) selectedResolution.y, Screen.fullScreen);
        });
    }

    /// <summary>
    /// Ratios are tried in the order 4:3, 5:4, 16:10, 16:9 and the first match wins; sizes that
    /// match none get an empty suffix.
    /// </summary>
    private static string GetAspectRatioString(int width, int height) {
        if (IsAspectRatio(width, height, 4, 3)) {
            return " (4:3)";
        }
        if (IsAspectRatio(width, height, 5, 4)) {
            return " (5:4)";
        }
        if (IsAspectRatio(width, height, 16, 10)) {
            return " (16:10)";
        }
        if (IsAspectRatio(width, height, 16, 9)) {
            return " (16:9)";
        }
        return string.Empty;
    }

    /// <summary>
    /// Integer division truncates before the multiply. For 1920x1080 at 16:9, 1920/16 = 120 and
    /// 120*9 = 1080, so it matches. For 1366x768, 1366/16 truncates to 85 and 85*9 = 765, not 768,
    /// so that size gets no label.
    /// </summary>
    private static bool IsAspectRatio(int width, int height, int x, int y) {
        return (width/x*y == height);
    }

    #region PREFERENCES
    //PREFERENCES
    private static readonly string BgmOnOff = "BGM_Enabled";
    /// <summary>
    /// These keys are shared by LoadPrefs, SavePrefs and the setters; renaming one orphans the
    /// value already saved under the old name.
    /// </summary>
    private static readonly string BgmVol = "BGM_Volume";
    private static readonly string MasterVol = "Master_Volume";
    private static readonly string SfxVol = "SFX_Volume";
    private static readonly string SfxOnOff = "SFX_Enabled";
    /// <summary>
    /// Pushes stored settings into the widgets. BGM, SFX and speech bubbles default to on,
    /// silhouette and life saver default to off, and all three sliders default to 1. The windowed
    /// toggle reflects the live screen state, not a preference. All work happens before the single
    /// yield.
    /// </summary>
    private IEnumerator LoadPrefs() {
        BgmToggle.isOn = PlayerPrefsX.GetBool(BgmOnOff, true);
        SfxToggle.isOn = PlayerPrefsX.GetBool(SfxOnOff, true);
        MasterVolume.value = PlayerPrefs.GetFloat(MasterVol, 1f);
        BgmSlider.value = PlayerPrefs.GetFloat(BgmVol, 1f);
        SfxSlider.value = PlayerPrefs.GetFloat(SfxVol, 1f);
        WindowedToggle.isOn = !Screen.fullScreen;
        SilhouetteToggle.isOn = PlayerPrefsX.GetBool("SilhouetteEnabled", false);
        LifeSaverToggle.isOn = PlayerPrefsX.GetBool("LifeSaverEnabled", false);
        SpeechBubbleToggle.isOn = PlayerPrefsX.GetBool("SpeechBubblesEnabled", true);
        yield return null;
    }

    /// <summary>
    /// Writes only the three slider values; the toggle setters store their own values as they
    /// change. PlayerPrefs.Save then flushes everything pending, including those toggles and
    /// ControllerType.
    /// </summary>
    public void SavePrefs() {
        PlayerPrefs.SetFloat(MasterVol,MasterVolume.value);
        PlayerPrefs.SetFloat(BgmVol,BgmSlider.value);
        PlayerPrefs.SetFloat(SfxVol,SfxSlider.value);
        
        PlayerPrefs.Save();
    }
    #endregion

    #region INPUT SETUP
    /// <summary>
    /// Records the type both in CurrentControllerType and in the "ControllerType" preference that
    /// SetDefaultControllerType reads on the next launch. Keys are created with SetKey when cInput
    /// has none yet, or overwritten with ChangeKey otherwise. Each key gets a keyboard name
    /// followed by a Joy1 input. Types other than Xbox360 and PS4 change no bindings.
    /// </summary>
    private void SetupDefaultInputs(ControllerType controllerType) {
        CurrentControllerType = controllerType;
        PlayerPrefs.SetInt("ControllerType",(int)controllerType);
        switch (controllerType) {
            case ControllerType.Xbox360:
                // A single probe key decides the branch: if "Tempo Left" exists, every other key
                // goes through ChangeKey as well.
                if (!cInput.IsKeyDefined("Tempo Left")) {
                    //PLAYER 1 (TEMPO)
                    //X
                    cInput.SetKey("Tempo Left","A","Joy1 Axis 1-");
                    cInput.SetKey("Tempo Right","D","Joy1 Axis 1+");
                    cInput.SetAxis("Player1_Horizontal","Tempo Left","Tempo Right");
                    // Player 1 axes use gravity and sensitivity 10000, while player 2 uses 1000
                    // and 10. Both controller types and both branches repeat these numbers.
                    cInput.SetAxisGravity("Player1_Horizontal",10000f);
                    cInput.SetAxisSensitivity("Player1_Horizontal",10000f);
                    //Y
                    cInput.SetKey("Tempo Up","W","Joy1 Axis 2-");
                    cInput.SetKey("Tempo Down","S","Joy1 Axis 2+");
                    cInput.SetAxis("Player1_Vertical","Tempo Down","Tempo Up");
                    cInput.SetAxisGravity("Player1_Vertical",10000f);
                    cInput.SetAxisSensitivity("Player1_Vertical",10000f);
                    //OTHERS
                    cInput.SetKey("Tempo Jump","LeftAlt","Joystick1Button4");
                    cInput.SetKey("Tempo Slide","LeftShift","Joy1 Axis 9+");

                    //PLAYER 2 (CHUBBS)
                    //X
                    cInput.SetKey("Chubbs Left","L","Joy1 Axis 4-");
                    cInput.SetKey("Chubbs Right","Quote","Joy1 Axis 4+");
                    cInput.SetAxis("Player2_Horizontal","Chubbs Left","Chubbs Right");
                    cInput.SetAxisGravity("Player2_Horizontal",1000f);
                    cInput.SetAxisSensitivity("Player2_Horizontal",10f);
                    //Y
                    cInput.SetKey("Chubbs Up","P","Joy1 Axis 5-");
                    cInput.SetKey("Chubbs Down","Semicolon","Joy1 Axis 5+");
                    cInput.SetAxis("Player2_Vertical","Chubbs Down","Chubbs Up");
                    cInput.SetAxisGravity("Player2_Vertical",1000f);
                    cInput.SetAxisSensitivity("Player2_Vertical",10f);
                    //OTHERS
                    cInput.SetKey("Chubbs Jump","RightAlt","Joystick1Button5");
                    cInput.SetKey("Chubbs Slide","RightShift","Joy1 Axis 10+");

                    //MISC
                    cInput.SetKey("Continue","Space","Joystick1Button0");
                    cInput.SetKey("Escape","Escape","Joystick1Button1");
                } else {
                    //PLAYER 1 (TEMPO)
                    //X
                    cInput.ChangeKey("Tempo Left","A","Joy1 Axis 1-");
                    // Mirrors the SetKey list above value for value through ChangeKey; an edit to
                    // one list needs the same edit in the other.
                    cInput.ChangeKey("Tempo Right","D","Joy1 Axis 1+");
                    cInput.SetAxis("Player1_Horizontal","Tempo Left","Tempo Right");
                    cInput.SetAxisGravity("Player1_Horizontal",10000f);
                    cInput.SetAxisSensitivity("Player1_Horizontal",10000f);
                    //Y
                    cInput.ChangeKey("Tempo Up","W","Joy1 Axis 2-");
                    cInput.ChangeKey("Tempo Down","S","Joy1 Axis 2+");
                    cInput.SetAxis("Player1_Vertical","Tempo Down","Tempo Up");
                    cInput.SetAxisGravity("Player1_Vertical",10000f);
                    cInput.SetAxisSensitivity("Player1_Vertical",10000f);
                    //OTHERS
                    cInput.ChangeKey("Tempo Jump","LeftAlt","Joystick1Button4");
                    cInput.ChangeKey("Tempo Slide","LeftShift","Joy1 Axis 9+");

                    //PLAYER 2 (CHUBBS)
                    //X
                    cInput.ChangeKey("Chubbs Left","L","Joy1 Axis 4-");
                    cInput.ChangeKey("Chubbs Right","Quote","Joy1 Axis 4+");
                    cInput.SetAxis("Player2_Horizontal","Chubbs Left","Chubbs Right");
                    cInput.SetAxisGravity("Player2_Horizontal",1000f);
                    cInput.SetAxisSensitivity("Player2_Horizontal",10f);
                    //Y
                    cInput.ChangeKey("Chubbs Up","P","Joy1 Axis 5-");
                    cInput.ChangeKey("Chubbs Down","Semicolon","Joy1 Axis 5+");
                    cInput.SetAxis("Player2_Vertical","Chubbs Down","Chubbs Up");
                    cInput.SetAxisGravity("Player2_Vertical",1000f);
                    cInput.SetAxisSensitivity("Player2_Vertical",10f);
                    //OTHERS
                    cInput.ChangeKey("Chubbs Jump","RightAlt","Joystick1Button5");
                    cInput.ChangeKey("Chubbs Slide","RightShift","Joy1 Axis 10+");

                    //MISC
                    cInput.ChangeKey("Continue","Space","Joystick1Button0");
                    cInput.ChangeKey("Escape","Escape","Joystick1Button1");
                }
                break;
            // Compared with Xbox 360, the right stick moves to axes 3 and 6, and the slides move
            // to axes 4+ and 5+ (L2 and R2 in the PS4 table). Continue and Escape move to buttons
            // 1 and 2 (Cross and Circle).
            case ControllerType.PS4:
                if (!cInput.IsKeyDefined("Tempo Left")) {
                    //PLAYER 1 (TEMPO)
                    //X
                    cInput.SetKey("Tempo Left","A","Joy1 Axis 1-");
                    cInput.SetKey("Tempo Right","D","Joy1 Axis 1+");
                    cInput.SetAxis("Player1_Horizontal","Tempo Left","Tempo Right");
                    cInput.SetAxisGravity("Player1_Horizontal",10000f);
                    cInput.SetAxisSensitivity("Player1_Horizontal",10000f);
                    //Y
                    cInput.SetKey("Tempo Up","W","Joy1 Axis 2-");
                    cInput.SetKey("Tempo Down","S","Joy1 Axis 2+");
                    cInput.SetAxis("Player1_Vertical","Tempo Down","Tempo Up");
                    cInput.SetAxisGravity("Player1_Vertical",10000f);
                    cInput.SetAxisSensitivity("Player1_Vertical",10000f);
                    //OTHERS
                    cInput.SetKey("Tempo Jump","LeftAlt","Joystick1Button4");
                    cInput.SetKey("Tempo Slide","LeftShift","Joy1 Axis 4+");

                    //PLAYER 2 (CHUBBS)
                    //X
                    cInput.SetKey("Chubbs Left","L","Joy1 Axis 3-");
                    cInput.SetKey("Chubbs Right","Quote","Joy1 Axis 3+");
                    cInput.SetAxis("Player2_Horizontal","Chubbs Left","Chubbs Right");
                    cInput.SetAxisGravity("Player2_Horizontal",1000f);
                    cInput.SetAxisSensitivity("Player2_Horizontal",10f);
                    //Y
                    cInput.SetKey("Chubbs Up","P","Joy1 Axis 6-");
                    cInput.SetKey("Chubbs Down","Semicolon","Joy1 Axis 6+");
                    cInput.SetAxis("Player2_Vertical","Chubbs Down","Chubbs Up");
                    cInput.SetAxisGravity("Player2_Vertical",1000f);
                    cInput.SetAxisSensitivity("Player2_Vertical",10f);
                    //OTHERS
                    cInput.SetKey("Chubbs Jump","RightAlt","Joystick1Button5");
                    cInput.SetKey("Chubbs Slide","RightShift","Joy1 Axis 5+");

                    //MISC
                    cInput.SetKey("Continue","Space","Joystick1Button1");
                    cInput.SetKey("Escape","Escape","Joystick1Button2");
                } else {
                    //PLAYER 1 (TEMPO)
                    //X
                    cInput.ChangeKey("Tempo Left","A","Joy1 Axis 1-");
                    // Mirrors the PS4 SetKey list above through ChangeKey; keep the two lists
                    // identical.
                    cInput.ChangeKey("Tempo Right","D","Joy1 Axis 1+");
                    cInput.SetAxis("Player1_Horizontal","Tempo Left","Tempo Right");
                    cInput.SetAxisGravity("Player1_Horizontal",10000f);
                    cInput.SetAxisSensitivity("Player1_Horizontal",10000f);
                    //Y
                    cInput.ChangeKey("Tempo Up","W","Joy1 Axis 2-");
                    cInput.ChangeKey("Tempo Down","S","Joy1 Axis 2+");
                    cInput.SetAxis("Player1_Vertical","Tempo Down","Tempo Up");
                    cInput.SetAxisGravity("Player1_Vertical",10000f);
                    cInput.SetAxisSensitivity("Player1_Vertical",10000f);
                    //OTHERS
                    cInput.ChangeKey("Tempo Jump","LeftAlt","Joystick1Button4");
                    cInput.ChangeKey("Tempo Slide","LeftShift","Joy1 Axis 4+");

                    //PLAYER 2 (CHUBBS)
                    //X
                    cInput.ChangeKey("Chubbs Left","L","Joy1 Axis 3-");
                    cInput.ChangeKey("Chubbs Right","Quote","Joy1 Axis 3+");
                    cInput.SetAxis("Player2_Horizontal","Chubbs Left","Chubbs Right");
                    cInput.SetAxisGravity("Player2_Horizontal",1000f);
                    cInput.SetAxisSensitivity("Player2_Horizontal",10f);
                    //Y
                    cInput.ChangeKey("Chubbs Up","P","Joy1 Axis 6-");
                    cInput.ChangeKey("Chubbs Down","Semicolon","Joy1 Axis 6+");
                    cInput.SetAxis("Player2_Vertical","Chubbs Down","Chubbs Up");
                    cInput.SetAxisGravity("Player2_Vertical",1000f);
                    cInput.SetAxisSensitivity("Player2_Vertical",10f);
                    //OTHERS
                    cInput.ChangeKey("Chubbs Jump","RightAlt","Joystick1Button5");
                    cInput.ChangeKey("Chubbs Slide","RightShift","Joy1 Axis 5+");

                    //MISC
                    cInput.ChangeKey("Continue","Space","Joystick1Button1");
                    cInput.ChangeKey("Escape","Escape","Joystick1Button2");
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds the controls list from cInput. A title row comes first, then one row per action:
    /// its label at x -197.5 and two binding buttons at x 0 and 197.5, all at y = 285 - 40*i. Row
    /// 3, for example, sits at 285 - 120 = 165. The controller type line and a row holding the two
    /// reset buttons and the calibrate button follow below.
    /// </summary>
    private IEnumerator InstantiateCGuiElements() {
        int finalYPos = 0;
        cInput.Init();
        _controlButtons = new System.Collections.Generic.List<Button>();
        // After this frame yield, objects passed to Destroy earlier in the same frame are gone
        // before new rows are added.
        yield return null;

        var titleLabels = (GameObject)Instantiate(TitleLabelsPrefab);
        titleLabels.transform.SetParent(ScrollPanel.transform, false);

        for (int i = 0;i < cInput.length;i++) {
            string currentAction = string.Empty;
            var inputText = (GameObject) Instantiate(TextPrefab);
            inputText.transform.SetParent(ScrollPanel.transform, false);
            var textComponent = inputText.GetComponent<Text>();
            var rtComponent = inputText.GetComponent<RectTransform>();
            textComponent.text = cInput.GetText(i);
            rtComponent.anchoredPosition = new Vector2(-197.5f, 285 - (i * 40));
            // The action name is saved here, before textComponent is reused for the button label;
            // it is the name SetButton later passes to cInput.
            currentAction = textComponent.text;
            
            var inputButton = (GameObject) Instantiate(ButtonPrefab);
            inputButton.transform.SetParent(ScrollPanel.transform, false);
            // Slots 1 and 2 are the two bindings cInput holds per action; the object name records
            // the binding text with its slot number.
            inputButton.name = cInput.GetText(i, 1) + "_1";
            var buttonComponent = inputButton.GetComponent<Button>();
            textComponent = inputButton.GetComponentInChildren<Text>();
            rtComponent = inputButton.GetComponent<RectTransform>();
            textComponent.text = GetInputFriendlyName(cInput.GetText(i, 1));
            rtComponent.anchoredPosition = new Vector2(0, 285 - (i * 40));
            AddListener(buttonComponent, currentAction, 1, textComponent);
            _controlButtons.Add(buttonComponent);
            // An empty slot shows "None" and is tinted red. The check works only because
            // GetInputFriendlyName returns unknown names, including "None", unchanged.
            if (textComponent.text == "None") {
                var bLayout = buttonComponent.colors;
                bLayout.normalColor = new Color(0.9f, 0.2f, 0.2f);
                buttonComponent.colors = bLayout;
            }

            inputButton = (GameObject) Instantiate(ButtonPrefab);
            inputButton.transform.SetParent(ScrollPanel.transform, false);
            inputButton.name = cInput.GetText(i, 2) + "_2";
            buttonComponent = inputButton.GetComponent<Button>();
            textComponent = inputButton.GetComponentInChildren<Text>();
            rtComponent = inputButton.GetComponent<RectTransform>();
            textComponent.text = GetInputFriendlyName(cInput.GetText(i, 2));
            rtComponent.anchoredPosition = new Vector2(197.5f, 285 - (i * 40));
            AddListener(buttonComponent, currentAction, 2, textComponent);
            _controlButtons.Add(buttonComponent);
            if (textComponent.text == "None") {
                var bLayout = buttonComponent.colors;
                bLayout.normalColor = new Color(0.9f, 0.2f, 0.2f);
                buttonComponent.colors = bLayout;
            }
            // Ends as the last row index. With no actions it stays 0, so the footer is still
            // placed as though one row existed.
            finalYPos = i;
        }

        //Controller Type Text
        var ctrlTypeText = (GameObject)Instantiate(TextPrefab);
        ctrlTypeText.transform.SetParent(ScrollPanel.transform, false);
        ctrlTypeText.name = "ControllerTypeText";
        var textComponent1 = ctrlTypeText.GetComponentInChildren<Text>();
        var rtComponent1 = ctrlTypeText.GetComponent<RectTransform>();
        var otComponent = ctrlTypeText.GetComponent<Outline>();
        // Every type other than PS4, Generic included, shows the Xbox 360 / Generic label.
        textComponent1.text = "Current Controller Type: "+(CurrentControllerType==ControllerType.PS4?"PlayStation 4":"Xbox 360 / Generic");
        // Example with 10 actions: finalYPos is 9, so this line sits at 285 - 400 = -115 and the
        // button row below it at -155.
        rtComponent1.anchoredPosition = new Vector2(0, 285 - ((finalYPos + 1) * 40));
        textComponent1.color = Color.white;
        otComponent.effectColor = Color.black;

        //Reset Button
        var resetButton = (GameObject) Instantiate(ButtonPrefab);
        resetButton.transform.SetParent(ScrollPanel.transform, false);
        resetButton.name = "Reset to Defaults Button";
        var buttonComponent1 = resetButton.GetComponent<Button>();
        textComponent1 = resetButton.GetComponentInChildren<Text>();
        rtComponent1 = resetButton.GetComponent<RectTransform>();
        textComponent1.text = "Xbox 360/PC Defaults";
        rtComponent1.anchoredPosition = new Vector2(-197, 285 - ((finalYPos + 2) * 40));
        // A full reset clears cInput and writes Xbox 360 defaults, which also stores Xbox 360 as
        // the ControllerType preference.
        buttonComponent1.onClick.AddListener(delegate { StartCoroutine(ResetInputs(false, ControllerType.Xbox360)); });

        //Reset Button PS4
        var resetButton2 = (GameObject) Instantiate(ButtonPrefab);
        resetButton2.transform.SetParent(ScrollPanel.transform, false);
        resetButton2.name = "Reset to Defaults Button (PS4)";
        var buttonComponent2 = resetButton2.GetComponent<Button>();
        textComponent1 = resetButton2.GetComponentInChildren<Text>();
        rtComponent1 = resetButton2.GetComponent<RectTransform>();
        textComponent1.text = "PlayStation 4 Defaults";
        rtComponent1.anchoredPosition = new Vector2(0, 285 - ((finalYPos + 2) * 40));
        // Same full reset with PS4 defaults; after it runs, TrackController's PS4 check is no
        // longer needed.
        buttonComponent2.onClick.AddListener(delegate { StartCoroutine(ResetInputs(false, ControllerType.PS4)); });

        //Calibrate Button
        var calibrateButton = (GameObject) Instantiate(ButtonPrefab);
        calibrateButton.transform.SetParent(ScrollPanel.transform, false);
        var buttonComponent3 = calibrateButton.GetComponent<Button>();
        textComponent1 = calibrateButton.GetComponentInChildren<Text>();
        rtComponent1 = calibrateButton.GetComponent<RectTransform>();
        textComponent1.text = "Calibrate Analogs";
        rtComponent1.anchoredPosition = new Vector2(197, 285 - ((finalYPos + 2) * 40));
        buttonComponent3.onClick.AddListener(delegate
        {
            // The lambda captures the variable textComponent1 itself. Its last assignment is the
            // calibrate label, so the coroutine edits the right text.
            StartCoroutine(CGUICalibrate(buttonComponent3, textComponent1));
        });
    }

    #endregion

    #region BUTTON ACTIONS

    /// <summary>
    /// Keeps the button locked for the one second that "Done" shows, so calibration cannot start
    /// again until the label returns.
    /// </summary>
    private IEnumerator CGUICalibrate(Selectable button, Text text) {
        button.interactable = false;
        cInput.Calibrate();
        text.text = "Done";
        yield return new WaitForSeconds(1);
        text.text = "Calibrate Analogs";
        button.interactable = true;
    }

    /// <summary>
    /// The separate method gives each button its own action, slot and Text for the closure; every
    /// click starts a new SetButton coroutine.
    /// </summary>
    private void AddListener(Button b, string cInputAction, int cInputIndex, Text txComponent)
    {
        b.onClick.AddListener(delegate{StartCoroutine(SetButton(cInputAction, cInputIndex, txComponent, b));});
    }

    /// <summary>
    /// Covers only the buttons in _controlButtons, so the reset and calibrate buttons stay
    /// clickable during a rebind.
    /// </summary>
    private void DisableButtons()
    {
        foreach (var variableButton in _controlButtons)
        {
            variableButton.interactable = false;
        }
    }

    /// <summary>
    /// Flags the rebind, locks every binding button except the clicked one and shows "Press a Key".
    /// It then calls cInput.ChangeKey(action, slot) each frame until AnyInputActive reports input.
    /// After updating the label it clears the flag and rebuilds the list with refreshOnly true. The
    /// bindings stay as captured, and the fresh build brings every button back enabled.
    /// </summary>
    private IEnumerator SetButton(string cInputAction,int cInputIndex, Text txtComponent, Selectable btnComponent)
    {
        _settingButtons = true;
        if (InputButtonClickAudioClip)
            AudioManager.Instance.PlayAudioClip(InputButtonClickAudioClip, 1);
        DisableButtons();
        btnComponent.interactable = true;
        txtComponent.text = "Press a Key";
        // Refreshing the controller flags first makes AnyInputActive apply the PS4 resting-axis
        // offset to whatever pad is connected now.
        CheckControllerStatus();
        while (!AnyInputActive())
        {
            cInput.ChangeKey(cInputAction,cInputIndex);
            yield return null;
        }

        txtComponent.text = GetInputFriendlyName(cInput.GetText(cInputAction, cInputIndex), CurrentControllerType);
        // Clearing the flag one frame later keeps the key that ended the capture, Escape for
        // example, from also closing the menu through Update.
        yield return null;
        _settingButtons = false;
        StartCoroutine(ResetInputs(true, CurrentControllerType));
    }

    /// <summary>
    /// Only the first name from Input.GetJoystickNames is examined; a null or empty array clears
    /// both flags.
    /// </summary>
    private void CheckControllerStatus() {
        var joyNames = Input.GetJoystickNames();
        if (joyNames == null || joyNames.Length == 0) {
            _joystickConnected = false;
            _isPs4Controller = false;
        } else {
            _joystickConnected = true;
            _isPs4Controller = IsPs4Controller(joyNames[0]);
        }
    }

    /// <summary>
    /// Requires the device name "Wireless Controller", and axes 4 and 5 (labelled L2 and R2 in the
    /// PS4 table) must both rest within 0.1 of -1. A pad with that name but a trigger held down
    /// fails the test on that poll.
    /// </summary>
    private static bool IsPs4Controller(string controllerName) {
        return (controllerName == "Wireless Controller"
                && Math.Abs(Input.GetAxis("Joy1 Axis 4") - (-1)) < 0.1f
                && Math.Abs(Input.GetAxis("Joy1 Axis 5") - (-1)) < 0.1f
        );
    }

    /// <summary>
    /// Reports true for any key or button down, or for any Joy1 axis from 1 to 10 more than 0.3
    /// from zero. For a detected PS4 pad, 1 is added to axes 4 and 5 because they rest at -1. A
    /// resting -1 then reads 0 and stays under 0.3, while a half-pressed trigger at 0 reads 1 and
    /// counts. Without this offset, a resting trigger would read 1 and end every capture at once.
    /// </summary>
    private bool AnyInputActive() {
        return (Input.anyKeyDown
                || Math.Abs(Input.GetAxis("Joy1 Axis 1")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 2")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 3")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 4") + (_joystickConnected && _isPs4Controller?1:0)) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 5") + (_joystickConnected && _isPs4Controller?1:0)) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 6")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 7")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 8")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 9")) > 0.3
                || Math.Abs(Input.GetAxis("Joy1 Axis 10")) > 0.3
        );
    }

    /// <summary>
    /// Uses the type in effect now; after a controller switch, labels change only when the list is
    /// rebuilt.
    /// </summary>
    private string GetInputFriendlyName(string inputName) {
        return GetInputFriendlyName(inputName, CurrentControllerType);
    }
    /// <summary>
    /// Maps cInput input names to labels for each controller type. Names with no entry, and every
    /// name for Generic, PS3 and Other, come back unchanged, so keyboard keys keep their cInput
    /// names.
    /// </summary>
    private static string GetInputFriendlyName(string inputName, ControllerType controllerType)
    {
        switch(controllerType)
        {
            #region Xbox 360
            case ControllerType.Xbox360:
                switch (inputName)
                {
                    case "Joy1 Axis 1-":    return "L-Stick (Left)";
                    case "Joy1 Axis 1+":    return "L-Stick (Right)";
                    case "Joy1 Axis 2-":    return "L-Stick (Up)";
                    case "Joy1 Axis 2+":    return "L-Stick (Down)";
                    case "Joy1 Axis 4-":    return "R-Stick (Left)";
                    case "Joy1 Axis 4+":    return "R-Stick (Right)";
                    case "Joy1 Axis 5-":    return "R-Stick (Up)";
                    case "Joy1 Axis 5+":    return "R-Stick (Down)";
                    // Axes 3 and 8 have no Xbox entry and are shown under their raw names.
                    case "Joy1 Axis 6-":    return "D-PAD (Left)";
                    case "Joy1 Axis 6+":    return "D-PAD (Right)";
                    case "Joy1 Axis 7-":    return "D-PAD (Up)";
                    case "Joy1 Axis 7+":    return "D-PAD (Down)";
                    case "Joy1 Axis 9+":    return "Left Trigger";
                    case "Joy1 Axis 10+":   return "Right Trigger";
                    case "Joystick1Button0": return "A";
                    case "Joystick1Button1": return "B";
                    case "Joystick1Button2": return "X";
                    case "Joystick1Button3": return "Y";
                    case "Joystick1Button4": return "Left Bumper";
                    case "Joystick1Button5": return "Right Bumper";
                    case "Joystick1Button6": return "Back";
                    case "Joystick1Button7": return "Start";
                    case "Joystick1Button8": return "Left Stick";
                    case "Joystick1Button9": return "Right Stick";
                    default: return inputName;
                }
            #endregion
            #region PlayStation 4
            case ControllerType.PS4:
                switch (inputName)
                {
                    case "Joy1 Axis 1-":    return "L-Stick (Left)";
                    case "Joy1 Axis 1+":    return "L-Stick (Right)";
                    case "Joy1 Axis 2-":    return "L-Stick (Up)";
                    case "Joy1 Axis 2+":    return "L-Stick (Down)";
                    // For PS4 the right stick is axes 3 and 6, and the D-pad moves to axes 7 and
                    // 8.
                    case "Joy1 Axis 3-":    return "R-Stick (Left)";
                    case "Joy1 Axis 3+":    return "R-Stick (Right)";
                    case "Joy1 Axis 6-":    return "R-Stick (Up)";
                    case "Joy1 Axis 6+":    return "R-Stick (Down)";
                    case "Joy1 Axis 7-":    return "D-PAD (Left)";
                    case "Joy1 Axis 7+":    return "D-PAD (Right)";
                    case "Joy1 Axis 8-":    return "D-PAD (Up)";
                    case "Joy1 Axis 8+":    return "D-PAD (Down)";
                    case "Joy1 Axis 4+":    return "L2";
                    case "Joy1 Axis 5+":    return "R2";
                    case "Joystick1Button0": return "Square";
                    case "Joystick1Button1": return "Cross";
                    case "Joystick1Button2": return "Circle";
                    case "Joystick1Button3": return "Triangle";
                    case "Joystick1Button4": return "L1";
                    case "Joystick1Button5": return "R1";
                    case "Joystick1Button8": return "Share";
                    case "Joystick1Button9": return "Options";
                    case "Joystick1Button10": return "L3";
                    case "Joystick1Button11": return "R3";
                    case "Joystick1Button12": return "PSN Home";
                    case "Joystick1Button13": return "Touch Pad";
                    default: return inputName;
                }
            #endregion
            #region Generic/Other
            // The default label shares this block, so Generic and any value outside the enum land
            // here as well.
            default:
            case ControllerType.PS3:
            case ControllerType.Other:
                switch (inputName)
                {
                    default: return inputName;
                }
            #endregion
        }
    }

    /// <summary>
    /// With refreshOnly true, it only rebuilds the list from the current bindings. Otherwise it
    /// clears cInput, destroys a scene object named "cObject" if one is found, writes the given
    /// type's defaults and then rebuilds. Destroy takes effect at the end of the frame, so the
    /// yields between steps let each removal finish before the next step runs.
    /// </summary>
    public IEnumerator ResetInputs(bool refreshOnly, ControllerType controllerType = ControllerType.Xbox360)
    {
        DestroyChildren(ScrollPanel.transform);
        if (!refreshOnly)
        {
            cInput.Clear();
            yield return null;
            // GameObject.Find returns only active objects, so an inactive "cObject" would be left
            // in place.
            var cobj = GameObject.Find("cObject");
            if (cobj) Destroy(cobj);
            yield return null;
            SetupDefaultInputs(controllerType);
            yield return null;
        }
        StartCoroutine(InstantiateCGuiElements());
    }

    /// <summary>
    /// Walks from the last child down to index 1 and never destroys child 0. With 5 children,
    /// indexes 4, 3, 2 and 1 go; with one child or none, nothing is destroyed. Destroyed children
    /// still count in childCount until the frame ends.
    /// </summary>
    private static void DestroyChildren(Transform root) {

        var children = root.childCount;
        for (var i = children - 1; i > 0; --i)
        {
            Destroy(root.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Saved at once through PlayerPrefsX, and applied by muting BGM when value is false.
    /// </summary>
    public void SetBGMEnabled(bool value)
    {
        //Mute or enable BGM based on toggle.
        PlayerPrefsX.SetBool(BgmOnOff,value);
        AudioManager.Instance.MuteBGM(!value);
    }

    /// <summary>
    /// value is the windowed state, so fullscreen takes its inverse. It is not stored as a
    /// preference; LoadPrefs reads the live screen state instead.
    /// </summary>
    public void SetWindowedMode(bool value)
    {
        Screen.fullScreen = !value;
        Debug.Log(Screen.fullScreen+" : "+!value);
    }

    /// <summary>
    /// Same pattern as the BGM toggle: store immediately, then mute SFX when value is false.
    /// </summary>
    public void SetSFXEnabled(bool value)
    {
        PlayerPrefsX.SetBool(SfxOnOff,value);
        AudioManager.Instance.MuteSFX(!value);
    }

    /// <summary>
    /// Applied right away but saved only when SavePrefs runs; the same holds for the SFX and master
    /// sliders.
    /// </summary>
    public void SetBGMVolume()
    {
        AudioManager.Instance.SetBGVolume(BgmSlider.value);
    }

    public void SetSFXVolume()
    {
        AudioManager.Instance.SetSFXVolume(SfxSlider.value);
    }
    
    /// <summary>
    /// These gameplay flags are only stored here; LoadPrefs reads them back into the toggles with
    /// the same keys.
    /// </summary>
    public void SetSilhouetteEnabled(bool value)
    {
        PlayerPrefsX.SetBool("SilhouetteEnabled",value);
    }
    
    public void SetLifeSaverEnabled(bool value)
    {
        PlayerPrefsX.SetBool("LifeSaverEnabled",value);
    }

    public void SetSpeechBubblesEnabled(bool value)
    {
        PlayerPrefsX.SetBool("SpeechBubblesEnabled",value);
    }
    
    /// <summary>
    /// AudioListener.volume is Unity's global listener volume, so this scales every sound on top of
    /// the BGM and SFX volumes.
    /// </summary>
    public void SetMasterVolume()
    {
        AudioListener.volume = MasterVolume.value;
    }

    /// <summary>
    /// An index outside 0 to 3 hides all four tabs. Opening the controls tab rebuilds its rows from
    /// the current cInput state.
    /// </summary>
    public void ShowTab(int value)
    {
        if (TabChangeAudioClip)
            AudioManager.Instance.PlayAudioClip(TabChangeAudioClip, 1);
        ControlsTab.SetActive(value==0);
        AudioTab.SetActive(value==1);
        VideoTab.SetActive(value==2);
        GameTab.SetActive(value == 3);
        if (value==0)
        {
            DestroyChildren(ScrollPanel.transform);
            StartCoroutine(InstantiateCGuiElements());
        }
    }

    /// <summary>
    /// Plays the same clip, which must be named "ConfigMenuAnimation" on an Animation attached to
    /// the parent. It runs forward at double speed to open and backward at double speed to close,
    /// flipping Visible and the alternate mouse control each time. When closing a clip that has
    /// stopped, its time is first moved to the end so the reverse run has the whole clip to play.
    /// </summary>
    public void ShowHide()
    {
        var anim = transform.parent.gameObject.GetComponent<Animation>();


        if (!Visible)
        {
            anim["ConfigMenuAnimation"].speed = 2f;
            anim.CrossFade("ConfigMenuAnimation");
            Visible = true;

            if (AlternateMouseControlScript != null) AlternateMouseControlScript.enabled = true;
        }
        else
        {
            anim["ConfigMenuAnimation"].speed = -2f;
            if (!anim.isPlaying)
                anim["ConfigMenuAnimation"].time = anim["ConfigMenuAnimation"].length;
            anim.CrossFade("ConfigMenuAnimation");
            Visible = false;

            if (AlternateMouseControlScript != null) AlternateMouseControlScript.enabled = false;
        }
    }

    /// <summary>
    /// Unlike ShowHide, it plays the close sound and saves slider volumes and pending preferences
    /// first. It then toggles through Instance rather than through this object.
    /// </summary>
    public void ShowHideEx()
    {
        if (CloseButtonAudioClip)
            AudioManager.Instance.PlayAudioClip(CloseButtonAudioClip, 1);
        SavePrefs();
        Instance.ShowHide();
    }
    #endregion
}
