// Stand-in for Photon PUN: PhotonPlayer, a client in a room (its actor number is ID).
public class PhotonPlayer
{
	public readonly int ID;
	public readonly string name;
	public readonly bool isLocal;

	internal PhotonPlayer(int id, string name, bool isLocal)
	{
		ID = id;
		this.name = name;
		this.isLocal = isLocal;
	}
}
