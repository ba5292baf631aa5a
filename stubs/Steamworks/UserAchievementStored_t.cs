// Stand-in for Steamworks.NET: UserAchievementStored_t, an achievement stored by StoreStats (no progress: max 0).
namespace Steamworks
{
	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
