// Stand-in for Steamworks.NET: SteamFriends, the signed-in user's name (the SteamAPI.PersonaName setting).
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName() { return SteamAPI.PersonaName; }
	}
}
