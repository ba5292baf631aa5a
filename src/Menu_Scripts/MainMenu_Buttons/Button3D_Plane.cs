using Brivetia.Managers;
using UnityEngine;

// The main menu's 3D How-To-Play and Options buttons: grow and glow on hover (BaseButton3D), and a click shows the plane set:
// the information plane with its pages (as AboutButton does), or without one the options plane slides in.
public class Button3D_Plane : BaseButton3D {
	public GameObject PlaneInformation;
	public Texture2D[] TextureList;

	void OnMouseUp() {
		ClickMouse();
	}

	public void ClickMouse() {
		AudioManager.Instance.PlayAudioClip(sfx_Clicked);
		if (PlaneInformation == null) {
			if (!GlobalOptions.Instance.Visible) GlobalOptions.Instance.ShowHide();
			return;
		}
		if (GlobalOptions.Instance.Visible) GlobalOptions.Instance.ShowHide();
		PlaneInformation.SetActive(true);
		PlaneInformation.GetComponent<UI_MainMenuInformation>().SetTextureList(TextureList);
	}
}
