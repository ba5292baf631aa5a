/*
 * Lets keyboard and second-player axis input drive menus that are otherwise mouse-operated. One
 * instance holds a selection index into one of the configured Menus. Axis input steps that index
 * up or down, and on the main menu inactive items are skipped. OnGUI draws a bobbing cursor
 * texture beside the selected item, and Continue invokes that item's ClickMouse. Mouse movement or
 * Player2 axis motion clears the selection to -1; in that state the Player2 axis moves the system
 * pointer and Continue is forwarded as a mouse click. NavActive switches between this navigation
 * and AltMouseControlScript.
 */
using UnityEngine;
using System;
using Brivetia.Managers;

public class MenuButtonController : MonoBehaviour {
    [Header("Cursor Locations")]
    public SelectableMenus[] Menus;

    [Header("Misc")]
    public Texture2D SelectionTexture;
    public AudioClip NavigateAudioClip;

    private int _navMenuNumber;
    /// <summary>
    /// -1 means nothing is selected; Update, OnGUI and ChangeSelection all treat it as the
    /// unselected state.
    /// </summary>
    private int _currentSelection = -1;
    private Vector3 _currentPosition;
    /// <summary>
    /// Set while a direction is held, so one press moves the selection one step at most; it is
    /// cleared once both axes read zero.
    /// </summary>
    private bool _axisActive;

    public SelectorType SceneSelectorType;
    public static MenuButtonController Instance { get; private set; }

    public AlternateMouseControl AltMouseControlScript;

    private bool _navActive;

    /// <summary>
    /// Turning navigation on disables AltMouseControlScript and turning it off enables it, so the
    /// script must be assigned before this is set.
    /// </summary>
    public bool NavActive {
        get { return _navActive; }
        set {
            AltMouseControlScript.enabled = !value;
            _navActive = value;
        }
    }

    private enum Direction {
        Up,
        Down,
        Left,
        Right
    }

    public enum SelectorType {
        MainMenu,
        Options,
        LevelSelect,
        InGame,
        None
    }

    [System.Serializable]
    public class SelectableMenus {
        [System.Serializable]
        public class SelectableLocations {
            public GameObject MenuGameObject;
            public Vector3 CursorPosition;
            public bool InvertSpriteHorizontally;
            public float CursorBobSpeed = 3f;
            /// <summary>
            /// Half-width of the horizontal bob around the cursor's target x, in world units.
            /// </summary>
            public float DistanceAllowed = 0.5f;

            [HideInInspector]
            public bool GoingLeft = false;
            [HideInInspector]
            public float AdjustmentX = -999;
        }

        public SelectableLocations[] MenuItems;
    }

    void Awake() {
        // With None, Awake does nothing at all: this component neither registers as Instance nor
        // changes any state.
        if (SceneSelectorType == SelectorType.None) {
            return;
        }

        // Only the first instance is kept; a later one destroys this component, not its
        // GameObject.
        if (Instance && Instance != this) {
            Destroy(this);
            return;
        }
        Instance = this;
        ResetCurrentSelection();
        AltMouseControlScript.enabled = true;

        // On the main menu, keyboard navigation starts active and the alternate mouse control is
        // off. Other scene types leave _navActive false and mouse control on.
        switch (SceneSelectorType) {
            case SelectorType.MainMenu:
            AltMouseControlScript.enabled = false;
            _navActive = true;
            break;

            default:
            break;
        }
    }

    void Update() {
        if (!_navActive)
            return;

        // With nothing selected, Continue is forwarded to MouseUtility as a button 0 press and
        // release.
        if (_currentSelection == -1) {
            if (cInput.GetButtonDown("Continue")) {
                MouseUtility.MouseDown(0);
            }

            if (cInput.GetButtonUp("Continue")) {
                MouseUtility.MouseUp(0);
            }
        }

        // Mouse motion above 0.1 or Player2 axis motion above 0.2 drops the keyboard selection, so
        // the pointer takes over.
        if ((Math.Abs(Input.GetAxisRaw("Mouse X")) > 0.1f ||
            Math.Abs(Input.GetAxisRaw("Mouse Y")) > 0.1f ||
            Mathf.Abs(cInput.GetAxis("Player2_Horizontal")) > 0.2f ||
            Mathf.Abs(cInput.GetAxis("Player2_Vertical")) > 0.2f)) {
            ResetCurrentSelection();

            if (GlobalOptions.Instance != null) {
                if (!GlobalOptions.Instance.Visible) {
                    float axX = cInput.GetAxis("Player2_Horizontal");
                    float axY = cInput.GetAxis("Player2_Vertical");

                    Vector2 vec = new Vector2(axX, axY);
                    // When the mouse moved but the Player2 stick is nearly centred, Update returns
                    // here and skips the arrow and Continue handling below for this frame.
                    if (vec.magnitude < 0.06f)
                        return;

                    Vector2 pos = MouseUtility.GetPos();
                    // The pointer moves up to 20 pixels per frame on each axis, and the vertical
                    // axis is subtracted. For example, pos (100,100) with both axes at 0.5 gives x
                    // 110 and y 90.
                    int x = Mathf.CeilToInt(pos.x + axX * 20.0f);
                    int y = Mathf.CeilToInt(pos.y - cInput.GetAxis("Player2_Vertical") * 20.0f);

                    Rect r = Screen.fullScreen ? MouseUtility.GetWindowRect() : MouseUtility.GetWindowRectWithoutBorders();
                    // A default Rect is taken to mean no window bounds, and then no clamping
                    // happens.
                    if (r != default(Rect)) {
                        x = (int)Math.Max(x, r.xMin);
                        x = (int)Math.Min(x, r.xMax);

                        y = (int)Math.Max(y, r.yMin);
                        y = (int)Math.Min(y, r.yMax);
                    }

                    MouseUtility.SetPos(x, y);
                }
            }
        }

        if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0) {
            if (!_axisActive) {
                _axisActive = true;
                // Horizontal input also maps to Up and Down: left acts as Up and right as Down, so
                // the Left and Right cases of ChangeSelection are never reached from here. Holding
                // a vertical and a horizontal direction together can take two steps in one frame.
                if (Input.GetAxisRaw("Vertical") > 0) {
                    ChangeSelection(Direction.Up);
                }
                if (Input.GetAxisRaw("Vertical") < 0) {
                    ChangeSelection(Direction.Down);
                }

                if (Input.GetAxisRaw("Horizontal") < 0) {
                    ChangeSelection(Direction.Up);
                }
                if (Input.GetAxisRaw("Horizontal") > 0) {
                    ChangeSelection(Direction.Down);
                }
            }
        }

        if (Input.GetAxisRaw("Vertical") == 0 && Input.GetAxisRaw("Horizontal") == 0) {
            _axisActive = false;
        }


        if (_currentSelection == -1)
            return;

        if (cInput.GetKeyDown("Continue")) {
            ExecuteScript();
        }
    }

    private void ExecuteScript() {
        // Menu 0 dispatches by GameObject name, and menu 1 goes through the parent
        // InfoPanel_Button. Other menu numbers and scene types do nothing.
        GameObject go = Menus[_navMenuNumber].MenuItems[_currentSelection].MenuGameObject;
        switch (SceneSelectorType) {
            case SelectorType.MainMenu:
            switch (_navMenuNumber) {
                case 0:
                switch (go.name) {
                    case "Story":
                    Button3D btnmats = go.GetComponent<Button3D>();
                    btnmats.ClickMouse();
                    break;

                    case "HowToPlay":
                    Button3D_Plane btnhtp = go.GetComponent<Button3D_Plane>();
                    btnhtp.ClickMouse();
                    break;

                    case "Options":
                    Button3D_Plane btnopts = go.GetComponent<Button3D_Plane>();
                    btnopts.ClickMouse();
                    break;

                    case "btnAbout":
                    case "btnCredits":
                    AboutButton abtbtn = go.GetComponent<AboutButton>();
                    abtbtn.ClickMouse();
                    break;

                    case "btnQuit":
                    Quit_Button qbtn = go.GetComponent<Quit_Button>();
                    qbtn.ClickMouse();
                    break;
                }
                // The selection is cleared after every menu 0 activation, even when the name
                // matched no case.
                ResetCurrentSelection();
                break;

                case 1:
                InfoPanel_Button scr = go.GetComponentInParent<InfoPanel_Button>();
                scr.ClickMouse();

                // In menu 1 only the quit button clears the selection, so paging with the arrows
                // keeps the cursor where it is.
                if (scr.gameObject.name == "Quit Button")
                    ResetCurrentSelection();

                break;
            }
            break;

            case SelectorType.LevelSelect:
            break;
        }
    }

    void ChangeSelection(Direction navDirection) {
        if (SceneSelectorType == SelectorType.MainMenu) {
            if (GlobalOptions.Instance.Visible) {
                return;
            }

            // On the main menu the active menu follows the information panel: menu 1 while it is
            // shown, otherwise menu 0.
            _navMenuNumber = (UI_MainMenuInformation.Instance.gameObject.activeInHierarchy ? 1 : 0);
        }

        AudioManager.Instance.PlayAudioClip(NavigateAudioClip);
        // On the main menu this repeats the step until it lands on an active item; other scene
        // types take a single step.
        do {
            switch (navDirection) {

                case Direction.Up:
                if (_currentSelection == 0 || _currentSelection == -1) {
                    // Up from the first item, or from -1, wraps to the last item. For example,
                    // with 5 items, 0 becomes 4.
                    _currentSelection = Menus[_navMenuNumber].MenuItems.Length - 1;
                } else {
                    --_currentSelection;
                }
                break;

                case Direction.Down:
                // Down from the last item, or from -1, wraps to 0.
                if (_currentSelection == Menus[_navMenuNumber].MenuItems.Length - 1 || _currentSelection == -1) {
                    _currentSelection = 0;
                } else {
                    ++_currentSelection;
                }
                break;

                case Direction.Left:
                if (_navMenuNumber == 0) {
                    // Left and Right cycle the menu number through 0..2. The selection falls back
                    // to 0 when it exceeds the new menu's last index.
                    _navMenuNumber = 2;
                } else {
                    --_navMenuNumber;
                }

                if (Menus[_navMenuNumber].MenuItems.Length - 1 < _currentSelection) {
                    _currentSelection = 0;
                }
                break;

                case Direction.Right:
                if (_navMenuNumber == 2) {
                    _navMenuNumber = 0;
                } else {
                    ++_navMenuNumber;
                }

                if (Menus[_navMenuNumber].MenuItems.Length - 1 < _currentSelection) {
                    _currentSelection = 0;
                }
                break;

                default:
                break;
            }
        } while (!Menus[_navMenuNumber].MenuItems[_currentSelection].MenuGameObject.activeInHierarchy &&
            SceneSelectorType == SelectorType.MainMenu);
    }

    void OnGUI() {
        if (_currentSelection == -1 || !_navActive)
            return;

        // The cursor bobs horizontally. AdjustmentX moves by CursorBobSpeed per second and
        // reverses once it passes DistanceAllowed beyond the target x on either side. The bob
        // state lives in each location entry, so every item keeps its own phase.
        SelectableMenus.SelectableLocations loc = Menus[_navMenuNumber].MenuItems[_currentSelection];
        Vector3 realTarget = loc.MenuGameObject.transform.position + loc.CursorPosition;

        if (loc.AdjustmentX == -999) {
            loc.AdjustmentX = realTarget.x;
        }

        if (loc.GoingLeft) {
            if (loc.AdjustmentX < realTarget.x - loc.DistanceAllowed) {
                loc.GoingLeft = false;
            }
            // When the direction flips from left, the block below also runs in the same call, so
            // that call's two moves cancel out.
            loc.AdjustmentX -= loc.CursorBobSpeed * Time.deltaTime;
        }
        if (!loc.GoingLeft) {
            if (loc.AdjustmentX > realTarget.x + loc.DistanceAllowed) {
                loc.GoingLeft = true;
            }
            loc.AdjustmentX += loc.CursorBobSpeed * Time.deltaTime;
        }

        realTarget.x = loc.AdjustmentX;
        // The screen point is clamped to the screen edges. A point behind the camera (negative z)
        // has its y forced to 0, which the flip below turns into the bottom edge.
        _currentPosition = Camera.main.WorldToScreenPoint(realTarget);

        if (_currentPosition.x > Screen.width) {
            _currentPosition.x = Screen.width;
        } else if (_currentPosition.x < 0) {
            _currentPosition.x = 0;
        }

        if (_currentPosition.y > Screen.height) {
            _currentPosition.y = Screen.height;
        } else if (_currentPosition.y < 0) {
            _currentPosition.y = 0;
        }

        if (_currentPosition.z < 0) {
            _currentPosition.y = 0;
        }
        // GUI coordinates start at the top-left, while screen points start at the bottom-left.
        _currentPosition.y = Screen.height - _currentPosition.y;

        // A negative width mirrors the 70-pixel texture, drawing it leftward from the point.
        GUI.DrawTexture(new Rect(
            _currentPosition.x,
            _currentPosition.y,
            loc.InvertSpriteHorizontally ? -70 : 70,
            70),
            SelectionTexture);
    }

    /// <summary>
    /// Static, and it goes through Instance, so an instance must already have registered in Awake.
    /// </summary>
    public static void ResetCurrentSelection() {
        Instance._currentSelection = -1;
    }

    /// <summary>
    /// Runs the Awake setup again. Since Instance is this, the singleton check passes and the
    /// selection and mouse-control state are set again.
    /// </summary>
    public void Reinit() {
        Awake();
    }
}
