/*
 * An in-game text console drawn with immediate-mode GUI. The backquote key toggles it, and Return
 * echoes the typed line into the output log and raises OnConsoleInput with it. One instance is
 * kept in a static field, either created on demand by InitIfRequired or set in Awake, and the
 * static members WriteOutput and OnConsoleInput act on that instance. Opening takes two steps:
 * Update raises _fShow, the next OnGUI turns it into _showing, and a coroutine then focuses the
 * input field one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class InputConsole : MonoBehaviour
{
    /// <summary>
    /// Shared instance behind the static API; the most recent Awake overwrites it.
    /// </summary>
    static private InputConsole _instance;

    public class InputConsoleEvent : UnityEngine.Events.UnityEvent<string> { }

    /// <summary>
    /// Cached copy of _sbOutput, rebuilt only when a line is written, so OnGUI does not rebuild the
    /// string every frame.
    /// </summary>
    private string _output = "";

    private bool _fShow = false;        //show on next gui
    private bool _showing = false;      //currently show
    private bool _hiding = false;       //hiding this frame

    /// <summary>
    /// Set by WriteOutput and cleared after OnGUI applies it once.
    /// </summary>
    private bool _scrollToBottom = false;

    private string _input = "";

    private Vector2 _outputScroll;
    /// <summary>
    /// Set one frame after opening by WaitAndFocus, then consumed in OnGUI.
    /// </summary>
    private bool _focusInput = false;

    private StringBuilder _sbOutput = new StringBuilder();

    private GUIStyle _styleVertical;
    private GUIStyle _styleTextField;
    private GUIStyle _styleLabel;

    private InputConsoleEvent _OnConsoleInput = new InputConsoleEvent();
    static public InputConsoleEvent OnConsoleInput
    {
        // Creates the console on first access, so listeners can subscribe before any console
        // object exists.
        get { InitIfRequired(); return _instance._OnConsoleInput; }
    }

    static public void InitIfRequired()
    {
        if (_instance == null)
        {
            // The new component's Awake also assigns _instance.
            GameObject go = new GameObject("Input Console");
            _instance = go.AddComponent<InputConsole>();
        }
    }

    static public void WriteOutput(string txt, string color = "white")
    {
        InitIfRequired();

        // Newlines go only between entries, so writing "a" then "b" gives
        // "<color=white>a</color>", a newline, then "<color=white>b</color>".
        if (_instance._sbOutput.Length > 0)
            _instance._sbOutput.AppendLine();

        _instance._sbOutput.Append("<color=" + color + ">" + txt + "</color>");
        _instance._output = _instance._sbOutput.ToString();
        _instance._scrollToBottom = true;
    }

    void Awake()
    {
        _instance = this;

        // The background is a 1x1 texture of black at 0.8 alpha, stretched behind the panel and
        // the scroll view.
        _styleVertical = new GUIStyle();
        Texture2D v = new Texture2D(1, 1);
        v.SetPixel(0, 0, new Color(0, 0, 0, 0.8f));
        v.Apply();
        _styleVertical.normal.background = v;
        _styleVertical.richText = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote) && !_hiding)
        {
            if (!_showing && !_fShow)
            {
                _fShow = true;
                _showing = false;
            }
            else
            {
                _fShow = false;
                _showing = false;
            }
        }
    }

    void OnGUI()
    {
        // These two styles copy GUI.skin, which Unity only allows inside OnGUI, so they are built
        // here lazily instead of in Awake.
        if (_styleTextField == null)
        {
            _styleTextField = new GUIStyle(GUI.skin.textField);
        }

        if (_styleLabel == null)
        {
            _styleLabel = new GUIStyle(GUI.skin.label);
        }

        _hiding = false;

        if (_showing || _fShow)
        {
            if (Event.current.type == EventType.KeyDown)
            {
                if (Event.current.keyCode == KeyCode.BackQuote)
                {
                    // A backquote event closes the console only when it was not opened in this
                    // same pass, and _hiding stops Update from reopening it on that key press.
                    if (!_fShow)
                    {
                        _input = "";
                        GUI.FocusControl(null);
                        _showing = false;
                        _hiding = true;
                        return;
                    }
                }
                else if (Event.current.keyCode == KeyCode.Return)
                {
                    // The echo uses a "> " prefix, listeners then get the raw line, and the field
                    // is cleared afterwards.
                    WriteOutput("> " + _input);
                    OnConsoleInput.Invoke(_input);
                    _input = "";
                }
            }

            //show next gui
            if (_fShow)
            {
                _fShow = false;
                _showing = true;
                _input = "";

                StartCoroutine(WaitAndFocus());
            }

            if (_focusInput)
            {
                GUI.FocusControl("input");
                _focusInput = false;
            }

            GUILayout.BeginVertical(_styleVertical, GUILayout.Width(Screen.width), GUILayout.Height(130f));

            _outputScroll = GUILayout.BeginScrollView(_outputScroll, _styleVertical, GUILayout.Height(110f));
            if (_scrollToBottom)
            {
                // A very large y offset pins the view to the newest line; since BeginScrollView
                // has already read the position, it shows on the next GUI pass.
                _outputScroll = new Vector2(0, 9999f);
                _scrollToBottom = false;
            }
            GUILayout.Label(_output, _styleLabel);
            GUILayout.EndScrollView();

            // This name must match the one passed to GUI.FocusControl above.
            GUI.SetNextControlName("input");
            _input = GUILayout.TextField(_input, _styleTextField);

            GUILayout.EndVertical();
        }
    }

    IEnumerator WaitAndFocus()
    {
        // Waits one frame so the named text field has been laid out before focus is requested.
        yield return 0;
        _focusInput = true;
    }
}
