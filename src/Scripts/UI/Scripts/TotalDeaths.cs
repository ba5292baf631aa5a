/*
 * Shows the total death count from Statistics in the legacy GUIText, once at start.
 */
using UnityEngine;

public class TotalDeaths : MonoBehaviour {
	
	void Start () {
		guiText.text = Statistics.GetTotalDeaths().ToString();
	}
}
