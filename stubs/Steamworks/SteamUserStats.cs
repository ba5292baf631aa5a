// Stand-in for Steamworks.NET: SteamUserStats over a store of stats and achievements kept for the run.
using System.Collections.Generic;

namespace Steamworks
{
	// There is no stat schema here: every name is a stat (its type fixed by its first SetStat) or an achievement, with no display attributes.
	public static class SteamUserStats
	{
		static readonly Dictionary<string, object> stats = new Dictionary<string, object>();
		static readonly HashSet<string> achieved = new HashSet<string>();
		static readonly List<string> unstored = new List<string>();  // unlocked since the last StoreStats
		static bool received;  // RequestCurrentStats has answered

		static ulong GameId { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

		public static bool RequestCurrentStats()
		{
			ulong game = GameId;
			SteamAPI.Post(() =>
			{
				received = true;
				SteamAPI.Dispatch(new UserStatsReceived_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
			});
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			object v;
			stats.TryGetValue(pchName, out v);
			pData = v is int ? (int)v : 0;
			return received && !(v is float);
		}

		public static bool GetStat(string pchName, out float pData)
		{
			object v;
			stats.TryGetValue(pchName, out v);
			pData = v is float ? (float)v : 0f;
			return received && !(v is int);
		}

		public static bool SetStat(string pchName, int nData) { return Set(pchName, nData); }

		public static bool SetStat(string pchName, float fData) { return Set(pchName, fData); }

		static bool Set(string name, object value)
		{
			object v;
			if (!received || (stats.TryGetValue(name, out v) && v.GetType() != value.GetType())) return false;
			stats[name] = value;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = received && achieved.Contains(pchName);
			return received;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!received) return false;
			if (achieved.Add(pchName)) unstored.Add(pchName);
			return true;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return string.Empty;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			// Steam's ResetAllStats also stores the reset; this one raises no callback.
			stats.Clear();
			if (bAchievementsToo) { achieved.Clear(); unstored.Clear(); }
			return true;
		}

		// Raises UserStatsStored_t, then UserAchievementStored_t for each achievement unlocked since the last store.
		public static bool StoreStats()
		{
			if (!received) return false;
			ulong game = GameId;
			string[] names = unstored.ToArray();
			unstored.Clear();
			SteamAPI.Post(() =>
			{
				SteamAPI.Dispatch(new UserStatsStored_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
				foreach (string name in names)
					SteamAPI.Dispatch(new UserAchievementStored_t { m_nGameID = game, m_rgchAchievementName = name });
			});
			return true;
		}

		internal static void Clear()
		{
			stats.Clear();
			achieved.Clear();
			unstored.Clear();
			received = false;
		}
	}
}
