// Stand-in for Photon PUN: PhotonHandler, the hidden "PhotonMono" object whose Update delivers the server's queued answers and sends the views' state.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
	static PhotonHandler instance;
	float nextSend;

	internal static void Ensure()
	{
		if (instance != null) return;
		var go = new GameObject("PhotonMono");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<PhotonHandler>();
	}

	void Update()
	{
		PhotonNetwork.networkingPeer.CheckLevelLoaded();
		// Only what was queued before this frame; an answer may pause the queue (isMessageQueueRunning = false) or disconnect.
		for (int n = PhotonNetwork.incoming.Count; n > 0 && PhotonNetwork.incoming.Count > 0 && PhotonNetwork.isMessageQueueRunning; n--)
			PhotonNetwork.incoming.Dequeue()();
		if (!PhotonNetwork.isMessageQueueRunning || Time.realtimeSinceStartup < nextSend) return;
		nextSend = Time.realtimeSinceStartup + 1f / PhotonNetwork.sendRateOnSerialize;
		PhotonNetwork.RunViewUpdate();
	}
}
