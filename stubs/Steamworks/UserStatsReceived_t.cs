// Stand-in for Steamworks.NET: UserStatsReceived_t, the answer to RequestCurrentStats.
namespace Steamworks
{
	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}
}
