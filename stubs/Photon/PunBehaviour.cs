// Stand-in for Photon PUN: Photon.PunBehaviour, the callbacks that the game overrides (PhotonNetwork sends them by name to every MonoBehaviour).
namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnDisconnectedFromPhoton() { }
	}
}
