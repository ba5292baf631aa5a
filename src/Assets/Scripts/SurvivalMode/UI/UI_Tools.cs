using UnityEngine;

public class UI_Tools : MonoBehaviour {
	
	/// <summary>
	/// Detaching first makes the position, rotation and scale below world values; reattaching keeps
	/// those world values and derives the local ones relative to theParent.
	/// </summary>
	public static void UIChildSetTransformToParent(Transform child, Transform theParent, Vector3 newScale){
		child.parent = null;// Parent needs to be zero to properly set position and scale relativity to true game area
		child.localScale = newScale;
		child.position = new Vector3(.5f, .5f, 1.0f);
		child.rotation = Quaternion.identity;
		child.parent = theParent;// Set back to correct parent
	}
	
	/// <summary>
	/// Scales OnGUI drawing from a design resolution, e.g. 800x600 on a 1600x1200 screen gives (2,
	/// 2, 1). Save GUI.matrix beforehand to pass to endUI_ScaleResolution.
	/// </summary>
	public static void setUI_ScaleResolution(float width, float height){ // echange your values depending of your design resolution
		Vector3 scale = new Vector3();
		scale.x = Screen.width/width; // current horizontal viewport / your design's horizontal resolution
		scale.y = Screen.height/height; // same thing for vertical resolution
		scale.z = 1;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale); // modify the current matrix used in OnGUI
	}
	
	public static void endUI_ScaleResolution(Matrix4x4 matrix){ // put this at the end of our OnGUI function !
		GUI.matrix = matrix; // restore the gui matrix, so it won't mess with unity's current layout system
	}
	
	
	
	/// <summary>
	/// Rewrites targetText.text in place, starting a new line before any word that would make it
	/// wider than maxAreaWidth. Every word keeps a trailing space.
	/// </summary>
	public static Rect WordWrapguiText(GUIText targetText, float maxAreaWidth)
	{
	    //Split the text into a array of words.
	    string[] textString = targetText.text.Split(' ');
	 
	    //The current line of text.
	    string newString = string.Empty;
		Rect size = new Rect();
		
	    for (int i = 0; i < textString.Length; i++)
	    {
	        //Add the words to the text until its too big to fit the area.
	        targetText.text = newString + textString[i] + ' ';
	        size = targetText.GetScreenRect();
	        if (size.width > maxAreaWidth)
	        {
	            //The text is too big to fit the area so go to a new line.
	            newString = newString + "\n" + textString[i] + ' ';
	            targetText.text = newString;
	        }
	        else
	        {
	            newString = targetText.text;
	        }
	    }
		
		// This is the last measured rect, taken before any line break was applied.
		return size;
	}

}
