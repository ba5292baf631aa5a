/*
 * Makes any player touching the top of this block skid at skidSpeed, both on first contact and on
 * every physics step that the contact lasts.
 */
using UnityEngine;

/// <summary>
/// Block_Skid class (for the Spooky Island level)
/// </summary>
public class Block_Skid : Photon.PunBehaviour {
	public float skidSpeed;

	private Animation anim;

	void OnCollisionEnter(Collision col) {
		Skid(col);
	}

	void OnCollisionStay(Collision col) {
		Skid(col);
	}

	private void Skid(Collision col) {
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();
		
		if (controller == null) return;
		
		ContactPoint contact = col.contacts[0];
		float angle = Vector3.Angle(contact.normal, Vector3.down);
		if(angle < 45)
		{
			controller.Skid(this.skidSpeed);
		}
	}
}
