/*
 * Shows the stored "Score" preference through the legacy GUIText; it is zero-padded to ten digits
 * when isHighScore is set and plain otherwise, and it is re-read every frame.
 */
using UnityEngine;

public class CoinsCollected : MonoBehaviour {
	public bool isHighScore;
	
	void Start () {
		// Start always writes the padded form, and the first Update replaces it by the isHighScore
		// choice.
		guiText.text = PlayerPrefs.GetInt("Score").ToString("D10");
	}
	
	void Update () {
		if(isHighScore)
		{
			guiText.text = PlayerPrefs.GetInt("Score").ToString("D10");
		}
		else
		{
			guiText.text = PlayerPrefs.GetInt("Score").ToString();
		}
	}
}
