using UnityEngine;

//Script that modifies the your typical Unity inbuilt 2D button
//And changes the Normal State and the Hover State of the button to something different.
[AddComponentMenu("UI/Buttons/2D Button")]
public class Button2D : MonoBehaviour 
{
	#region Variables
	public Texture2D Normal;			//Normal Texture Look
	public Texture2D Hover;				//Mouse Just Hovering Over Texture
	public Texture2D Clicked;			//Mouse Just Been Clicked Texture
    
	public Vector3 originalScale; 		//What's it's original scale?
	public bool isHover; 				//Is Mouse Hovering Over this button?
	
	public string LevelToLoad; 			//Loads the Next Level - Write the Name of the Level Here
	
	public float newScaleSize; 			//How big do we want the button to be on mouse hover?

    public AudioClip Click; 			//Audio Clip for when you've clicked the button.
    #endregion


    public delegate void ButtonDelegate(Button2D target);
    /// <summary>
    /// Raised on every click over the button, even while the input dialog is showing, because it
    /// fires before that check returns.
    /// </summary>
    public event ButtonDelegate OnClick;

	
	// Use this for initialization
	void Start () 
	{
		// Captured once and restored on mouse exit to undo the hover growth.
		originalScale = transform.localScale;	//Store the original scale of the button.	
	}//Start

	// Update is called once per frame
	void Update () 
	{
        // If mouse moves over the button.
        if (guiTexture.HitTest(Input.mousePosition))
        {   // Hit testing mouse position. Only changes button graphics when the mouse is over.

            // If the mouse has been clicked
            if (Input.GetMouseButtonDown(0))
            {
                // If there's an OnClick event then let's invoke it
                if(OnClick != null)
                    OnClick(this);

                //If we are in the MessageBox, then don't do it.
                if (cGUI.showingInputGUI == true)
                    return;

                guiTexture.texture = Clicked; // Swap the button graphic here.
                if (!string.IsNullOrEmpty(LevelToLoad))
                {
                    LoadLevel(LevelToLoad);
                }
            }
            else
            {   // for hover effect:
                // If the mouse is not hovering over the button - hovering is a boolean variable.
                if (!isHover)
                {
                    // Change the button's scale to new scale when hovering. 
                    gameObject.transform.localScale = transform.localScale + new Vector3(newScaleSize, newScaleSize, 0);
                }

                guiTexture.texture = Hover; // Again this can be replaced with a modification of the GUItext colour.
                // Setting isHover after the growth check adds the growth only once per hover. A
                // scale of 1.0 with newScaleSize 0.1 stays at 1.1.
                isHover = true;
            }
        }
        else // when the mouse moves off the button.
        {
            isHover = false;
            transform.localScale = originalScale;
            guiTexture.texture = Normal; // Again this can be replaced with a modification of the GUItext colour.
        }
	}//Update
	
	
	/// <summary>
	/// Deactivates the topmost ancestor, hiding the whole hierarchy, before LoadScreen loads the
	/// scene.
	/// </summary>
	void LoadLevel(string levelName)
	{
		var parent = GetBaseParent(this.gameObject);
		parent.SetActive(false);
	    LoadScreen.Instance.LoadLevel(levelName);
	}
	
	/// <summary>
	/// Walks up to the root, and returns the object itself when it has no parent.
	/// </summary>
	static GameObject GetBaseParent(GameObject gObject)
	{
		//this is recursive so no method calls here
		if(gObject.transform.parent == null)
			return gObject;
		
		return GetBaseParent(gObject.transform.parent.gameObject);
	}
}
