/*
 * Draws a left/right GUI picker over musicList, scaled from a 1280x768 layout, and writes each
 * choice straight to SurvivalSettings as the enum's int value, starting from the saved track.
 */
using UnityEngine;
using Brivetia.Managers;

public class SwitchMusic : MonoBehaviour {
	
	public e_Music[] musicList;
	public e_Music currentMusic;
	public GUISkin guiSkin;
	public int index;
	public Texture2D btn_Left;
	public Texture2D btn_Right;
	private float originalWidth;
	private float originalHeight;
	public AudioClip sfx_Clicked;
	public Rect startPosition;
	public float buttonPadX;
	public float buttonWidth;
	
	void Awake()
	{
		originalWidth = 1280f;  // define here the original resolution
		originalHeight = 768f; // you can modify these values to fit your needs
	}
	
	// Use this for initialization
	void Start () {
		index = GetMusicIndex(SurvivalSettings.GetMusic());
	}
	
	/// <summary>
	/// Returns the position of the saved value in musicList, or 0 when it is absent, so an unknown
	/// saved track shows the first entry.
	/// </summary>
	int GetMusicIndex(int music)
	{
		for(int i=0; i<musicList.Length; i++){
			if((int) musicList[i] == music){
				return i;
			}
		}
		
		return 0;
	}
	
	void OnGUI()
	{
		Matrix4x4 svMat = GUI.matrix; // save current matrix
		GUI.skin = guiSkin;
		UI_Tools.setUI_ScaleResolution(originalWidth,originalHeight);
		
		// Replacement order matters: "__" is handled before "_s" and the single "_", so a name
		// like Goat_s_Tune reads "Goat's Tune".
		GUI.Box (startPosition, musicList[index].ToString().Replace("__", "' ").Replace("_s", "'s").Replace("_"," "));
		// Each button is buttonWidth wide, centred buttonPadX outside the box's left or right
		// edge, at the box's height.
		if(GUI.Button( new Rect(startPosition.x - buttonPadX - buttonWidth / 2, startPosition.y, buttonWidth, startPosition.height), btn_Left, string.Empty)){
			index = Brivetia.Utilities.GeneralUtilities.Wrap(index - 1, 0, musicList.Length -1);
			// Saving on every click keeps the setting and currentMusic in step with the shown
			// entry.
			SaveToPrefs();
			AudioManager.Instance.PlayAudioClip(sfx_Clicked, 1);
		}
		if(GUI.Button( new Rect(startPosition.xMax + buttonPadX - buttonWidth / 2, startPosition.y, buttonWidth, startPosition.height), btn_Right, string.Empty)){
			index = Brivetia.Utilities.GeneralUtilities.Wrap(index + 1, 0, musicList.Length -1);
			SaveToPrefs();
			AudioManager.Instance.PlayAudioClip(sfx_Clicked, 1);
		}
		
		UI_Tools.endUI_ScaleResolution(svMat); // restore the saved matrix
	}
	
	
	void SaveToPrefs()
	{
		currentMusic = musicList[index];
		SurvivalSettings.SetMusic((int)currentMusic);
	}
}
