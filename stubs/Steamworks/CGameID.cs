// Stand-in for Steamworks.NET: CGameID, a game id; an app's is its app id (24 bits, type "app").
namespace Steamworks
{
	public struct CGameID
	{
		ulong m_GameID;

		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId & 0xFFFFFFu; }

		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}
}
