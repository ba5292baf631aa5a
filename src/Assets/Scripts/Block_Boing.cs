/*
 * Launches a player who lands on top of this block forward and upward, then sends an RPC so every
 * client plays the boing sound and animation. Contacts from the side or from below are ignored,
 * and a short cooldown stops one landing from launching twice.
 */
using UnityEngine;
using Brivetia.Managers;

/// <summary>
/// Basil boing class (for the Crystal Cave level)
/// </summary>
public class Block_Boing : Photon.PunBehaviour {

	private Animation anim;
	public float boingVelocityForward = 20f;
	public float boingVelocityUp = 50f;
	/// <summary>
	/// Starts far in the past so the first Boing call is never blocked by the 0.1 second cooldown.
	/// </summary>
	private float _lastBoingTime = -999;
	
	void Awake() {
		this.anim = GetComponentInChildren<Animation>();
		this.anim.Stop();
	}
	
	void OnCollisionEnter(Collision col) {
		
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();

		if (controller == null) return;
		
		ContactPoint contact = col.contacts [0];
		// An angle under 45 degrees between the contact normal and straight down counts as a
		// landing on top.
		float angle = Vector3.Angle(contact.normal, Vector3.down);
		if(angle < 45) {
			this.Boing(controller.rigidbody, this.boingVelocityForward, this.boingVelocityUp);
		}
	}
	
	public void Boing(Rigidbody rb, float boingForward, float boingHeight) {
		// A boing at time 5.00 blocks further calls until time 5.10.
		if(this._lastBoingTime > Time.time - 0.1f) {  // prevents the function from being called more than once
			return;
		}
		
		// Velocity is replaced, not added to, so the speed before landing is discarded; the
		// forward part follows the player's own facing.
		rb.velocity = rb.transform.forward * boingForward + new Vector3(0, boingHeight);
		this._lastBoingTime = Time.time;

		this.photonView.RPC ("AnimateBoing", PhotonTargets.All);
	}

	#region PUN stuff
	[RPC]
	void AnimateBoing() {
		AudioManager.Instance.PlayAudioSource(this.GetComponentInChildren<AudioSource> (), 1, false);
		this.anim.CrossFade ("Boing");
	}
	#endregion
}
