using UnityEngine;

// The goat's network part: a death is sent to every copy of the goat (offline too).
public class Multiplay_Player : Photon.MonoBehaviour {
	[RPC]
	void RPC_Die(int cause) {
		GetComponent<PlayerController>().Die((PlayerController.DeathCause)cause, true);
	}
}
