// Stand-in for Photon PUN: Photon.MonoBehaviour, a MonoBehaviour that reaches its GameObject's PhotonView.
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}
