// Stand-in for Steamworks.NET: CSteamID, a user's Steam id.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }
	}
}
