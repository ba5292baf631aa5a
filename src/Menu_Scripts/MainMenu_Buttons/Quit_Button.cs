using Brivetia.Managers;
using UnityEngine;

// The main menu's 3D Quit button: grows and glows on hover (BaseButton3D), and a click ends the game.
public class Quit_Button : BaseButton3D {
	void OnMouseUp() {
		ClickMouse();
	}

	public void ClickMouse() {
		AudioManager.Instance.PlayAudioClip(sfx_Clicked);
		Application.Quit();
	}
}
