// Stand-in for Photon PUN: Room, the room a client is in (the very object the in-process server keeps).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class Room : RoomInfo
{
	internal readonly string version;
	internal readonly string[] propsListedInLobby;
	internal int masterClientId, lastActorId;

	internal Room(string name, Hashtable props, int maxPlayers, string[] propsListedInLobby, string version)
		: base(name, new Hashtable(), maxPlayers)
	{
		this.version = version;
		this.propsListedInLobby = propsListedInLobby ?? new string[0];
		if (props != null) SetCustomProperties(props);
	}

	internal bool isFull { get { return maxPlayers > 0 && playerCount >= maxPlayers; } }

	// Merges the given properties (a null value removes one); with expectedValues, only if those match now (check-and-swap).
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (propertiesToSet == null) return;
		if (expectedValues != null)
			foreach (KeyValuePair<object, object> e in expectedValues)
				if (!Equals(customProperties[e.Key], e.Value)) return;
		foreach (KeyValuePair<object, object> p in propertiesToSet)
			if (p.Value == null) customProperties.Remove(p.Key);
			else customProperties[p.Key] = p.Value;
	}

	internal PhotonPlayer AddPlayer(string playerName, bool isLocal)
	{
		var player = new PhotonPlayer(++lastActorId, playerName, isLocal);
		players.Add(player);
		if (players.Count == 1) masterClientId = player.ID;
		return player;
	}

	// The lobby's view: only the properties listed for the lobby.
	internal RoomInfo LobbyInfo()
	{
		var props = new Hashtable();
		foreach (string key in propsListedInLobby)
			if (customProperties.ContainsKey(key)) props[key] = customProperties[key];
		var info = new RoomInfo(name, props, maxPlayers) { open = open };
		info.players.AddRange(players);
		return info;
	}
}
