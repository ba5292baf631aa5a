using UnityEngine;
using UnityEngine.UI;

// The HUD's controls tutorial for one goat: shows the keys bound to its moves.
public class UI_InGame_Tutorial : MonoBehaviour {
	public string character = "Tempo"; // "Tempo" or "Chubbs", as the keys are named
	public Text[] txtKeys = new Text[0]; // Up, Down, Left, Right, Jump, Slide

	static readonly string[] Moves = { "Up", "Down", "Left", "Right", "Jump", "Slide" };

	void OnEnable() {
		for (int i = 0; i < txtKeys.Length && i < Moves.Length; i++)
			txtKeys[i].text = cInput.GetText(character + " " + Moves[i]).Replace("Semicolon", ";").Replace("Quote", "'");
	}
}
