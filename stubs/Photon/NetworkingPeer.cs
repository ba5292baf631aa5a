// Stand-in for Photon PUN: NetworkingPeer, the two members the game reaches (the level-load pause and encryption).
using UnityEngine;

public class NetworkingPeer
{
	bool loading;
	GameObject levelMarker;
	internal bool encryptionEstablished;

	// Set before Application.LoadLevel with isMessageQueueRunning = false: once the level has loaded, PUN clears it and
	// resumes the queue. The load is seen through a marker object of the current scene, which the load destroys.
	public bool loadingLevelAndPausedNetwork
	{
		get { return loading; }
		set
		{
			loading = value;
			if (value) { levelMarker = new GameObject("PhotonLevelLoading"); PhotonHandler.Ensure(); }
		}
	}

	internal void CheckLevelLoaded()
	{
		if (!loading || levelMarker != null) return;
		loading = false;
		PhotonNetwork.isMessageQueueRunning = true;
	}

	// The key exchange with the in-process server always succeeds while connected online.
	public bool EstablishEncryption()
	{
		if (PhotonNetwork.offlineMode || !PhotonNetwork.connected) return false;
		// Set at once, where PUN's key exchange finishes in a later response.
		encryptionEstablished = true;
		return true;
	}
}
