using UnityEngine;
using Brivetia.Managers;

//This script controls all the events of the buttons for Main Menu -> Level Select -> Levels Map Interface
public class Button3D : MonoBehaviour {
	//Fading Textures for the button (animated when you hover over the button - texture looks like it's 'all glowy')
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
    
	public bool Its5Am;
    
    public bool interactable;
    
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
			// The growth and the hover sound happen once per hover, not every frame.
			gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, newScaleSize);
			AudioManager.Instance.PlayAudioClip(sfx_Hover);
		}
		
		IsHover = true;
		renderer.material.mainTexture = Hover;
	}//OnMouseOver

	void OnMouseUp()
	{
        // With Its5Am set and interactable false, releasing does nothing: no texture change, no
        // sound and no load.
        if (Its5Am && !interactable) //if we are trying to load Its 5 then check it's interactable
            return;
	    
        renderer.material.mainTexture = Clicked;
		AudioManager.Instance.PlayAudioClip(sfx_Clicked);
		
	    // With an empty LoadToLevel the button only gives click feedback.
	    if (LoadToLevel != string.Empty)
			LoadLevel(LoadToLevel);
	}//OnMouseUp
	
	void OnMouseExit()
	{
		gameObject.transform.localScale = OriginalScale;
		IsHover = false;
		renderer.material.mainTexture = Normal;
		
		gameObject.transform.localScale = OriginalScale;
	}//OnMouseExit
	
	private void LoadLevel(string levelName)
    {
        LoadScreen.Instance.LoadLevel(levelName);
    }//LoadLevel

    /// <summary>
    /// Code-driven clicks go through the same interactable check.
    /// </summary>
    public void ClickMouse()
    {
        OnMouseUp();
    }//ClickMouse
}//Button3D
