using Brivetia.Managers;

// The main menu's 3D Options button: grows and glows on hover (BaseButton3D), and a click slides the options plane in.
public class Button3D_Plane : BaseButton3D {
	void OnMouseUp() {
		ClickMouse();
	}

	public void ClickMouse() {
		AudioManager.Instance.PlayAudioClip(sfx_Clicked);
		if (!GlobalOptions.Instance.Visible) GlobalOptions.Instance.ShowHide();
	}
}
