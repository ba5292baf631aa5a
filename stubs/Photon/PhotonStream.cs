// Stand-in for Photon PUN: PhotonStream, the values an OnPhotonSerializeView writes or reads in order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly List<object> data;
	int next;

	public bool isWriting { get; private set; }

	public PhotonStream(bool write, object[] incomingData)
	{
		isWriting = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	internal int Count { get { return data.Count; } }
	internal object[] ToArray() { return data.ToArray(); }

	public void SendNext(object obj)
	{
		if (!isWriting) { Debug.LogError("Error: you cannot write/send to a stream that's being read!"); return; }
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (isWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data[next++];
	}
}
