// Stand-in for Photon PUN: RoomOptions of CreateRoom.
using ExitGames.Client.Photon;

public class RoomOptions
{
	public int maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby = new string[0];
}
