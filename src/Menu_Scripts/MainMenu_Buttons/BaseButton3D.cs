using UnityEngine;

//This script controls all the events of the buttons for Main Menu -> Level Select -> Levels Map Interface
public class BaseButton3D : MonoBehaviour {
	//Fading Textures for the button (animated when you hover over the button - texture looks like it's 'all glowy')	
	
	public bool IsHover;			//is Mouse on top of the button.
	public Vector3 OriginalScale;	//Original Scale of the button - used for resizing at the end of mouse hover.
	
	
	
	public Texture2D Normal;		//Normal Texture Look
	public Texture2D Hover;			//Mouse Just Hovering Over Texture
	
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
			// The scale grows only on the first hover frame and is restored on exit.
			gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, newScaleSize);
		}
		
		IsHover = true;
		// Hover and Normal are null-checked, so leaving either unset keeps the current texture.
		if(Hover != null)
			renderer.material.mainTexture = Hover;
	}//OnMouseOver

    /// <summary>
    /// Lets subclasses change the texture directly.
    /// </summary>
    protected void SetMainTexture(Texture2D texture)
    {
        renderer.material.mainTexture = texture;
    }//SetMainTexture

	/// <summary>
	/// Releasing the mouse does nothing in this class.
	/// </summary>
	void OnMouseUp()
	{
	}//OnMouseUp
	
	void OnMouseExit()
	{
		gameObject.transform.localScale = OriginalScale;
		IsHover = false;

        if(Normal != null)
		    renderer.material.mainTexture = Normal;
		
		gameObject.transform.localScale = OriginalScale;
	}
}//BaseButton3D
