// Stand-in for Photon PUN: PhotonNetwork, over an in-process "server" (a static room list) instead of the Photon Cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

// Timing: what the server answers (OnConnectedToPhoton, OnJoinedLobby, OnReceivedRoomListUpdate, OnCreatedRoom,
// OnJoinedRoom, OnPhotonJoinRoomFailed, OnPhotonPlayerConnected) is queued and delivered on a later frame by the
// PhotonMono object's Update, as a network answer is, and the state it brings (connected, insideLobby, room) changes
// then: UI_Multiplay.ShowLobby and JoinRoom set their waiting state after the call. The queue waits while
// isMessageQueueRunning is false. Offline mode answers CreateRoom at once, as PUN does (Level_Manager.Awake).
// Callbacks go by name to every MonoBehaviour in the scene, with or without their one parameter, as PUN's SendMonoMessage.
// The partner client is played from the host side (Simulate*): what it does reaches this client through the same queue.
// What this client sends to the others (RPCs, its views' serialized state, sendRateOnSerialize times a second while
// another player is in the room) is kept in `sent` for the host to read. OnDisconnectedFromPhoton comes only when the
// connection is lost (SimulateConnectionLoss), not after this client's own Disconnect().
public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;
	public static int sendRateOnSerialize = 10;

	// Host side: what this client sent to the others, in order: an RPC by name (rpc) or a view's serialized state (rpc null).
	public static readonly List<(PhotonView view, string rpc, object[] data)> sent = new List<(PhotonView, string, object[])>();

	public static NetworkingPeer networkingPeer { get; private set; }
	public static bool isMessageQueueRunning = true;
	public static Room room { get; private set; }
	public static bool insideLobby { get; private set; }

	internal static int localId = -1;  // this client's actor number in its room
	internal static readonly Queue<Action> incoming = new Queue<Action>();
	static readonly List<Room> serverRooms = new List<Room>();
	static bool online, connecting, offline;
	static string gameVersion;
	static int lastViewSubId;

	static PhotonNetwork() { networkingPeer = new NetworkingPeer(); }

	public static bool connected { get { return offline || online; } }
	public static bool inRoom { get { return room != null; } }
	public static bool isMasterClient { get { return offline || (room != null && room.masterClientId == localId); } }

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && online) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			offline = value;
			room = null;
			localId = -1;
		}
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline) { offlineMode = false; Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); }
		if (online || connecting) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'."); return false; }
		PhotonNetwork.gameVersion = gameVersion;
		connecting = true;
		Post(() => { connecting = false; online = true; Send("OnConnectedToPhoton"); });
		Post(JoinLobby);
		return true;
	}

	static void JoinLobby()
	{
		insideLobby = true;
		Send("OnJoinedLobby");
		Send("OnReceivedRoomListUpdate");
	}

	// The open, visible rooms of this game version, with the properties their creators listed for the lobby.
	public static RoomInfo[] GetRoomList()
	{
		if (!insideLobby) return new RoomInfo[0];
		return serverRooms.Where(r => r.version == gameVersion && r.open).Select(r => r.LobbyInfo()).ToArray();
	}

	public static bool CreateRoom(string roomName)
	{
		return CreateRoom(roomName, null, null);
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		RoomOptions o = roomOptions ?? new RoomOptions();
		if (offline)
		{
			if (room != null) { Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another."); return false; }
			Enter(new Room(roomName, o.customRoomProperties, o.maxPlayers, o.customRoomPropertiesForLobby, null));
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
			return true;
		}
		if (!online || room != null) { Debug.LogError("CreateRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster."); return false; }
		string name = roomName ?? Guid.NewGuid().ToString();
		Post(() =>
		{
			if (FindRoom(name) != null) { Send("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." }); return; }
			var r = new Room(name, o.customRoomProperties, o.maxPlayers, o.customRoomPropertiesForLobby, gameVersion);
			serverRooms.Add(r);
			Enter(r);
			Send("OnCreatedRoom");
			Send("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!online || room != null) { Debug.LogError("JoinRoom failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster."); return false; }
		Post(() =>
		{
			Room r = FindRoom(roomName);
			if (r == null) Send("OnPhotonJoinRoomFailed", new object[] { (short)32758, "Game does not exist" });
			else if (!r.open) Send("OnPhotonJoinRoomFailed", new object[] { (short)32764, "Game closed" });
			else if (r.isFull) Send("OnPhotonJoinRoomFailed", new object[] { (short)32765, "Game full" });
			else { Enter(r); Send("OnJoinedRoom"); }
		});
		return true;
	}

	// Online, the client goes back to the lobby afterwards, as PUN's autoJoinLobby does.
	public static bool LeaveRoom()
	{
		if (room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return false; }
		if (offline) { room = null; localId = -1; return true; }
		Post(() => { Exit(); JoinLobby(); });
		return true;
	}

	// Offline mode ends here too, as in PUN.
	public static void Disconnect()
	{
		if (online) Exit();
		offline = online = connecting = insideLobby = false;
		room = null;
		localId = -1;
		incoming.Clear();
		networkingPeer.encryptionEstablished = false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (!connected || room == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		return Spawn(localId, prefabName, position, rotation);
	}

	// The copy of a networked prefab on this client, its views owned by the client that instantiated it.
	static GameObject Spawn(int ownerId, string prefabName, Vector3 position, Quaternion rotation)
	{
		var prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
		if (prefab.GetComponent<PhotonView>() == null) { Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component."); return null; }
		var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>())
			view.viewID = ownerId * MAX_VIEW_IDS + ++lastViewSubId;
		return go;
	}

	// All runs here and goes to the others; Others only goes to the others (both kept in `sent` while online).
	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, bool encrypt, object[] parameters)
	{
		if (!connected) { Debug.LogError("Could not execute RPC " + methodName + ". Not connected. Either connect to Photon OR use offline mode!"); return; }
		if (room == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped."); return; }
		if (!offline && encrypt && !networkingPeer.encryptionEstablished) Debug.LogError("Can't send encrypted op. Encryption not available: call EstablishEncryption() first.");
		object[] args = parameters ?? new object[0];
		if (target == PhotonTargets.All) view.Execute(methodName, args);
		if (!offline) sent.Add((view, methodName, args));
	}

	// Each view of this client's (a scene view on the master client) writes its state; an empty write sends nothing.
	internal static void RunViewUpdate()
	{
		if (offline || room == null || room.playerCount < 2) return;
		foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
		{
			if (!view.isMine) continue;
			var stream = new PhotonStream(true, null);
			view.Serialize(stream);
			if (stream.Count > 0) sent.Add((view, null, stream.ToArray()));
		}
	}

	// Host side (tests): a second client joins this client's online room; OnPhotonPlayerConnected follows.
	public static PhotonPlayer SimulatePlayerJoin(string name)
	{
		Room r = room;
		if (offline || r == null || r.isFull || !r.open) throw new InvalidOperationException("SimulatePlayerJoin: this client is not in an online room that can take a player.");
		var player = new PhotonPlayer(++r.lastActorId, name, false);
		Post(() => { r.players.Add(player); if (room == r) Send("OnPhotonPlayerConnected", player); });
		return player;
	}

	// Host side (tests): the partner instantiates a prefab; this client gets its copy, the views owned by the partner.
	public static void SimulateInstantiate(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation)
	{
		Post(() => Spawn(owner.ID, prefabName, position, rotation));
	}

	// Host side (tests): an RPC that the partner called arrives for this client's copy of the view.
	public static void SimulateRPC(PhotonView view, string methodName, params object[] parameters)
	{
		Post(() => { if (view != null) view.Execute(methodName, parameters); else Debug.LogWarning("Received RPC \"" + methodName + "\" for a PhotonView that does not exist!"); });
	}

	// Host side (tests): the state that the owner of the view sent, read by this client's copy through OnPhotonSerializeView.
	public static void SimulateSerialize(PhotonView view, params object[] data)
	{
		Post(() => { if (view != null) view.Serialize(new PhotonStream(false, data)); });
	}

	// Host side (tests): the partner leaves this client's room; the next in line becomes master; OnPhotonPlayerDisconnected follows.
	public static void SimulatePlayerLeave(PhotonPlayer player)
	{
		Room r = room;
		Post(() =>
		{
			r.players.Remove(player);
			if (r.masterClientId == player.ID) r.masterClientId = r.players.Min(p => p.ID);
			if (room == r) Send("OnPhotonPlayerDisconnected", player);
		});
	}

	// Host side (tests): this client loses its connection to the server; OnDisconnectedFromPhoton follows.
	public static void SimulateConnectionLoss()
	{
		Post(() => { Disconnect(); Send("OnDisconnectedFromPhoton"); });
	}

	// Host side (tests): a room that another client created and is waiting in (its properties are all listed for the lobby).
	public static Room AddRemoteRoom(string name, Hashtable props, int maxPlayers, string version = null)
	{
		var r = new Room(name, props, maxPlayers, props == null ? null : props.Keys.Select(k => k.ToString()).ToArray(), version ?? gameVersion);
		r.AddPlayer("Remote", false);
		serverRooms.Add(r);
		if (insideLobby) Post(() => Send("OnReceivedRoomListUpdate"));
		return r;
	}

	// Host side: forget every connection, room and queued answer (Host.Reset calls it).
	public static void Reset()
	{
		Disconnect();
		serverRooms.Clear();
		gameVersion = null;
		lastViewSubId = 0;
		sent.Clear();
		isMessageQueueRunning = true;
		networkingPeer = new NetworkingPeer();
	}

	static Room FindRoom(string name)
	{
		return serverRooms.Find(r => r.name == name && r.version == gameVersion);
	}

	static void Enter(Room r)
	{
		insideLobby = false;
		localId = r.AddPlayer("", true).ID;
		room = r;
	}

	static void Exit()
	{
		if (room == null) return;
		room.players.RemoveAll(p => p.isLocal);
		if (room.playerCount == 0) serverRooms.Remove(room);
		else if (room.masterClientId == localId) room.masterClientId = room.players.Min(p => p.ID);
		room = null;
		localId = -1;
	}

	static void Post(Action answer)
	{
		incoming.Enqueue(answer);
		PhotonHandler.Ensure();
	}

	static void Send(string method, object arg = null)
	{
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			for (Type t = mb == null ? typeof(MonoBehaviour) : mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly),
					x => x.Name == method && x.GetParameters().Length <= 1);
				if (m == null) continue;
				Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { arg });
				break;
			}
	}

	internal static void Call(MethodInfo m, object target, object[] args)
	{
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}
}
