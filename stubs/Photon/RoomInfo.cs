// Stand-in for Photon PUN: RoomInfo, a room as the lobby lists it.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
	public string name { get; private set; }
	public Hashtable customProperties { get; private set; }
	public bool open = true;
	internal int maxPlayers;
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

	public int playerCount { get { return players.Count; } }

	internal RoomInfo(string name, Hashtable customProperties, int maxPlayers)
	{
		this.name = name;
		this.customProperties = customProperties;
		this.maxPlayers = maxPlayers;
	}
}
