using UnityEngine;

// While enabled, a menu is up and has the pointer: the cursor shows, the second player's axes
// move it and "Continue" clicks with it, as MenuButtonController does when nothing is selected.
public class AlternateMouseControl : MonoBehaviour {
	public float speed = 20.0f;

	void OnEnable() {
		Screen.showCursor = true;
	}

	void Update() {
		float x = cInput.GetAxis("Player2_Horizontal");
		float y = cInput.GetAxis("Player2_Vertical");
		if (new Vector2(x, y).magnitude >= 0.06f) {
			Vector2 pos = MouseUtility.GetPos();
			MouseUtility.SetPos(Mathf.CeilToInt(pos.x + x * speed), Mathf.CeilToInt(pos.y - y * speed));
		}

		if (cInput.GetButtonDown("Continue")) MouseUtility.MouseDown(0);
		if (cInput.GetButtonUp("Continue")) MouseUtility.MouseUp(0);
	}
}
