using UnityEngine;
using Brivetia.Managers;

/// <summary>
/// Hovering enlarges the button and swaps its texture. Releasing plays the click sound and hides
/// the parent object.
/// </summary>
public class Back_Button : MonoBehaviour {
	
	public string LoadToLevel;
	
	public bool IsHover;			//is Mouse on top of the button.
	public Vector3 OriginalScale;	//Original Scale of the button - used for resizing at the end of mouse hover.
	
	
	
	public Texture2D Normal;		//Normal Texture Look
	public Texture2D Hover;			//Mouse Just Hovering Over Texture
						//Mouse Just Been Clicked Texture
    public Texture2D Clicked;
	
	public float newScaleSize;			//How big do we want the button to be on mouse hover?
	
	public AudioClip sfx_Clicked;
	public AudioClip sfx_Hover;
    
	public bool IsActive;

	// Use this for initialization
	void Start () 
	{
		OriginalScale = gameObject.transform.localScale; //Ridiculously small scale.
		if(Normal != null)
			renderer.material.mainTexture = Normal;
	}
	
	void OnMouseOver()
	{
		if(!IsHover)
		{
            // The growth and the hover sound happen only on the first frame of a hover.
            gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, newScaleSize);
            AudioManager.Instance.PlayAudioClip(sfx_Hover);
		}

		IsHover = true;
        renderer.material.mainTexture = Hover;
	}//OnMouseOver

    /// <summary>
    /// Lets other code trigger the release behaviour without a mouse event.
    /// </summary>
    public void ClickMouse()
    {
        OnMouseUp();
    }//ClickMouse

    void OnMouseUp()
	{
        if (MenuButtonController.Instance != null && MenuButtonController.Instance.SceneSelectorType == MenuButtonController.SelectorType.LevelSelect)
        {
            // On the level select screen, navigation is switched off before the menu is hidden.
            MenuButtonController.Instance.NavActive = false;
        }

        renderer.material.mainTexture = Clicked;
        AudioManager.Instance.PlayAudioClip(sfx_Clicked);

		// Requires the button to have a parent.
		gameObject.transform.parent.gameObject.SetActive(false);
	}//OnMouseUp

	void OnMouseExit()
	{
        gameObject.transform.localScale = OriginalScale;
        IsHover = false;
        renderer.material.mainTexture = Normal;

        gameObject.transform.localScale = OriginalScale;
	}//OnMouseExit
}//Back_Button
