// Stand-in for Steamworks.NET: SteamUser, the signed-in user's id (the SteamAPI.SteamId setting).
namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(SteamAPI.SteamId); }
	}
}
