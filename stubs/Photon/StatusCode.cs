// Stand-in for Photon3Unity3D: ExitGames.Client.Photon.StatusCode (the game only names the type).
namespace ExitGames.Client.Photon
{
	public enum StatusCode { }
}
