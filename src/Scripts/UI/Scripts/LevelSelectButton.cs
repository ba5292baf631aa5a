/*
 * A 3D level button on the level select screen. At start it locks itself unless the previous
 * level, or levelToUnlock for level 1 and below, was completed on either difficulty. On mouse over
 * it grows and swaps to the hover texture. On click it either loads levelToLoad directly or opens
 * the information page with the last chosen difficulty. Hover and click are ignored while the
 * information page or the multiplayer panel is showing.
 */
using UnityEngine;
using Brivetia.Managers;

public class LevelSelectButton : MonoBehaviour 
{
    [Header("Resource References")]
    public Texture2D tex_Locked;
    public Texture2D tex_Normal;
    public Texture2D tex_Hover;
    public AudioClip sfx_Clicked;
    public AudioClip sfx_Hover;

    [Header("Button Settings")]
    public int level;
    public int levelToUnlock = -1;
    public string levelToLoad;
    public float hoverAddScale;

    private bool _hovering;
    private bool _locked;
    private Vector3 _originalScale;

    public static LevelDifficulty lastSelectedDifficulty = LevelDifficulty.Easy;

    /// <summary>
    /// Level 4 gives "Level 3", and level 1 with levelToUnlock 5 gives "Level 5".
    /// </summary>
    string LevelNameToUnlock { get { return level > 1 ? "Level " + (level - 1) : "Level " + levelToUnlock; } }

    void Start () 
    {
        // Level 1 with the default levelToUnlock of -1 is never locked.
        if(level > 1 || levelToUnlock > 0) 
        {
            //If neither difficulty of the previous level is completed, lock it
            if (!Statistics.GetLevelCompleted(LevelNameToUnlock)
                &&
                !Statistics.GetLevelCompleted(LevelNameToUnlock + " Easy"))
            {
                _locked = true;
            }
        }

        renderer.material.mainTexture = _locked ? tex_Locked : tex_Normal;

        // Stored so that OnMouseExit can restore the exact starting size.
        _originalScale = gameObject.transform.localScale;
    }
	
	void OnMouseOver () 
    {
		// _hovering stops the sound and scaling from repeating on every frame the mouse stays over
		// the button.
		if(_hovering || LevelSelectUI.instance.levelInfoPage.isShowing || LevelSelectUI.instance.uiMultiplay.isShowing) return;
		
        _hovering = true;
        gameObject.transform.localScale = _originalScale + new Vector3(hoverAddScale, hoverAddScale, hoverAddScale);

        AudioManager.Instance.PlayAudioClip(sfx_Hover);

        renderer.material.mainTexture = tex_Hover;
    }

    void OnMouseUp() 
    {
		// Locked buttons still react to hover but ignore clicks.
		if(_locked || LevelSelectUI.instance.levelInfoPage.isShowing || LevelSelectUI.instance.uiMultiplay.isShowing) return;

        AudioManager.Instance.PlayAudioClip(sfx_Clicked);
        if(!string.IsNullOrEmpty(levelToLoad)) 
        {
            LoadScreen.Instance.LoadLevel(levelToLoad);
        }

        else
        {
            LevelSelectUI.instance.levelInfoPage.Show(level, lastSelectedDifficulty);
        }
    }

    void OnMouseExit() 
    {
        _hovering = false;

        renderer.material.mainTexture = _locked ? tex_Locked : tex_Normal;
        gameObject.transform.localScale = _originalScale;
    }
}
