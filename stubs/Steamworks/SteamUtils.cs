// Stand-in for Steamworks.NET: SteamUtils, the running app's id (the SteamAPI.AppId setting).
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(SteamAPI.AppId); }
	}
}
