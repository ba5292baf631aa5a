using UnityEngine;

// The goat's network part: a death is sent to every copy of the goat (offline too). The copy that another client owns is
// the remote player: it follows the position, rotation, state and playerNo that its owner sends.
public class Multiplay_Player : Photon.MonoBehaviour {
	void Start() {
		GetComponent<PlayerController>().SetAsRemotePlayer(!photonView.isMine);
	}

	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		PlayerController player = GetComponent<PlayerController>();
		if (stream.isWriting) {
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext((int)player.PlayerState);
			stream.SendNext(player.playerNo);
		} else {
			transform.position = (Vector3)stream.ReceiveNext();
			transform.rotation = (Quaternion)stream.ReceiveNext();
			player.PlayerState = (PlayerController.e_State)(int)stream.ReceiveNext();
			player.playerNo = (int)stream.ReceiveNext();
			player.PlayAnimations();
		}
	}

	[RPC]
	void RPC_Die(int cause) {
		GetComponent<PlayerController>().Die((PlayerController.DeathCause)cause, true);
	}
}
