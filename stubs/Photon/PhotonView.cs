// Stand-in for Photon PUN: PhotonView, a GameObject's network identity; its RPCs call the GameObject's [RPC] methods here.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	int viewId;
	internal int ownerId;  // actor number of the creator; 0 for a view placed in the scene (owned by the master client)

	public int viewID { get { return viewId; } set { viewId = value; ownerId = value / PhotonNetwork.MAX_VIEW_IDS; } }

	public bool isMine { get { return ownerId == PhotonNetwork.localId || (ownerId == 0 && PhotonNetwork.isMasterClient); } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, false, parameters);
	}

	public void RpcSecure(string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, encrypt, parameters);
	}

	// As PUN's ExecuteRPC: every [RPC] method of that name on the GameObject's components whose parameters take the
	// arguments' exact types (an int parameter does not take a byte; an enum takes its underlying type).
	internal void Execute(string methodName, object[] args)
	{
		int found = 0, called = 0;
		foreach (MonoBehaviour mb in Scripts())
		{
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(UnityEngine.RPC), false)) continue;
				found++;
				if (!Takes(m.GetParameters(), args)) continue;
				called++;
				PhotonNetwork.Call(m, mb, args);
			}
		}
		if (called > 0) return;
		string types = string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name));
		if (found == 0) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC](C#) or @RPC(JS) property! Args: " + types);
		else Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
	}

	// As PUN's observed scripts: every script of the GameObject that has an OnPhotonSerializeView writes or reads the stream.
	internal void Serialize(PhotonStream stream)
	{
		foreach (MonoBehaviour mb in Scripts())
		{
			MethodInfo m = mb.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m != null) PhotonNetwork.Call(m, mb, new object[] { stream, new PhotonMessageInfo() });
		}
	}

	// The scripts of the view's own GameObject, not of its children.
	MonoBehaviour[] Scripts()
	{
		return GetComponentsInChildren<MonoBehaviour>().Where(mb => mb.gameObject == gameObject).ToArray();
	}

	static bool Takes(ParameterInfo[] ps, object[] args)
	{
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (args[i] != null && !p.IsAssignableFrom(args[i].GetType()) && !(p.IsEnum && Enum.GetUnderlyingType(p) == args[i].GetType())) return false;
		}
		return true;
	}
}
