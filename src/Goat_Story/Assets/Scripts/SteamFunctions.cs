using UnityEngine;
using Steamworks;
using System;
using System.Globalization;

// Disable 'field is never assigned to' warnings
#pragma warning disable 0649

/// <summary>
/// Main script for achievements
/// </summary>
public class SteamFunctions : MonoBehaviour
{
	#region Classes
	/// <summary>
	/// Helper class for loading achievements
	/// </summary>
	public class AchievementT
	{
		/// <summary>
		/// Name and Description start as local text and are replaced by Steam's display attributes
		/// once stats load.
		/// </summary>
		public Achievement AchievementID;
		public string Name;
		public string Description;
		public bool Achieved;
		public AchievementT (Achievement achievementID, string name, string desc)
		{
			this.AchievementID = achievementID;
			this.Name = name;
			this.Description = desc;
			this.Achieved = false;
		}
	}
	#endregion Classes

	#region Enums
	/// <summary>
	/// All the achievement names (must match achievements added to backend)
	/// </summary>
	public enum Achievement : int
	{
		/// <summary>
		/// Each member's ToString is the Steam API name, so renaming a member breaks its link to
		/// the backend achievement.
		/// </summary>
		gallop_for_gold,
		sprinter,
		cant_touch_this,
		jump_for_your_life,
		bellyslider,
		safer_down_here,
		moneybags,
		ohshiny,
		im_a_survivor,
		the_end,
		master_goat,
		how_could_you,
		keen_eye,
		stumped
	};
	#endregion Enums

	#region Unity Messages / Events
	/// <summary>
	/// Keeps the first instance. Destroy(this) removes only this component, leaving its GameObject.
	/// </summary>
	private void Awake ()
	{
		// If there's an instance of this class, but isn't this one, then destroy this, otherwise make this the instance.
		if (Instance != null) {
			Destroy (this);
			return;
		}
		Instance = this;
	}

	/// <summary>
	/// Without Steam no callbacks are created, and Update returns early, so nothing is requested or
	/// stored.
	/// </summary>
	private void OnEnable ()
	{
		// Cache the GameID for use in the Callbacks
		if (!SteamManager.Initialized) {
			return;
		}

		// Create callbacks
		this._gameID = new CGameID (SteamUtils.GetAppID ());
		// Held in fields so the registrations live as long as this component.
		this.UserStatsReceivedCallback = Steamworks.Callback<UserStatsReceived_t>.Create (OnUserStatsReceived);
		this.UserStatsStoredCallback = Steamworks.Callback<UserStatsStored_t>.Create (OnUserStatsStored);
		this.UserAchievementStoredCallback = Steamworks.Callback<UserAchievementStored_t>.Create (OnAchievementStored); 
		this.GameOverlayActivatedCallback = Steamworks.Callback<GameOverlayActivated_t>.Create (OnGameOverlayActivated);
		// Reset so that after re-enabling, Update requests stats again before checking anything.
		this._statsRequested = false;
		this._statsValid = false;
	}

	private void OnAchievementStored (UserAchievementStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)this._gameID != pCallback.m_nGameID) {
			return;
		}

		// A max progress of 0 means a full unlock rather than a progress notification.
		if (pCallback.m_nMaxProgress == 0) {
			Debug.Log ("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
		} else {
			Debug.Log ("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
		}
	}

	private void OnUserStatsStored (UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)this._gameID != pCallback.m_nGameID) {
			return;
		}

		// InvalidParam is a special case, It means that at least one stat failed to validate.
		// In that case the stats are loaded again from the server.
		if (EResult.k_EResultOK == pCallback.m_eResult) {
			Debug.Log ("StoreStats - success");
		
		} else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
			Debug.Log ("StoreStats - some failed to validate");

			// A synthetic OK result carrying this game's ID passes the checks in
			// OnUserStatsReceived and reloads the values from Steam.
			var callback = new UserStatsReceived_t ();
			callback.m_eResult = EResult.k_EResultOK;
			callback.m_nGameID = (ulong)this._gameID;
			OnUserStatsReceived (callback);

		} else {
			Debug.Log ("StoreStats - failed, " + pCallback.m_eResult);
		}
	}

	private void OnUserStatsReceived (UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized) {
			return;
		}

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)this._gameID != pCallback.m_nGameID) {
			return;
		}

		if (EResult.k_EResultOK == pCallback.m_eResult) {
			Debug.Log ("Received stats and achievements from Steam\n");

			// From here on, Update checks and stores. The totals below overwrite the local fields
			// with Steam's. Dash values are not loaded and start at 0 each session.
			this._statsValid = true;

			// Load Achievements
			foreach (var achievement in this.Achievements) {
				bool ret;
				// Fills Achieved from Steam. On failure the local name and description are kept.
				ret = SteamUserStats.GetAchievement (achievement.AchievementID.ToString (), out achievement.Achieved);
				if (ret) {
					achievement.Name = SteamUserStats.GetAchievementDisplayAttribute (achievement.AchievementID.ToString (), "name");
					achievement.Description = SteamUserStats.GetAchievementDisplayAttribute (achievement.AchievementID.ToString (), "desc");
				
				} else {
					Debug.LogWarning ("SteamUserStats.GetAchievement failed for Achievement " + achievement.AchievementID + "\nIs it registered in the Steam Partner site?");
				}
			}

			// Load Stats
			SteamUserStats.GetStat ("distance_travelled", out this.TotalDistanceTravelled);
			SteamUserStats.GetStat ("traps_jumped", out this.TotalTrapsJumpedOver);
			SteamUserStats.GetStat ("traps_slide", out this.TotalTrapsSlidUnder);
			SteamUserStats.GetStat ("total_coins_collected", out this.TotalCoinsCollected);
			SteamUserStats.GetStat ("knockout_count", out this.TotalKnockOutCount);
			SteamUserStats.GetStat ("egg_poke_count", out this.TotalMenuCharacterPokes);

		} else {
			Debug.Log ("RequestStats - failed, " + pCallback.m_eResult);
		}
	}

	/// <summary>
	/// Unlock the selected achievement.
	/// </summary>
	private void UnlockAchievement (AchievementT achievement)
	{
		// Marking it locally first makes Update skip it on later frames. The upload happens in the
		// store block of the same Update.
		achievement.Achieved = true;

		// The achievement IDs must equal the terms in the SteamFunctions.Achievement enumeration action.
		SteamUserStats.SetAchievement (achievement.AchievementID.ToString ());

		this._storeStats = true;
	}
    #region Realtime Stats Checking and Processing
	/// <summary>
	/// Check for updated stats in realtime.
	/// </summary>
	private void Update ()
	{
		if (!SteamManager.Initialized) {
			return;
		}
			
		// Requested once. If RequestCurrentStats returns false, the flag stays false and the
		// request is retried next frame.
		if (!this._statsRequested) {
			if (!SteamManager.Initialized) {
				this._statsRequested = true;
				return;
			
			} else {
				bool ret = SteamUserStats.RequestCurrentStats ();
				this._statsRequested = ret;
			}
		}

		// No checks or uploads happen until the received callback has set _statsValid.
		if (!this._statsValid) {
			return;
		}

		foreach (var achievement in this.Achievements) {
			if (achievement.Achieved) {
				continue;
			}

			switch (achievement.AchievementID) {
			// Total thresholds apply to lifetime stats, dash thresholds to single-run stats, e.g.
			// 150 dash metres for sprinter against 1000 total for gallop_for_gold.
			case Achievement.gallop_for_gold:		// Progressive acheivement
				if (this.TotalDistanceTravelled >= 1000f) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.sprinter:				// Single Game acheivement
				if (this.DashDistanceTravelled >= 150f) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.cant_touch_this:		// Progressive acheivement
				if (this.TotalTrapsJumpedOver >= 150) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.jump_for_your_life:	// Single Game acheivement
				if (this.DashTrapsJumpedOver >= 25) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.bellyslider:			// Progressive acheivement
				if (this.TotalTrapsSlidUnder >= 150) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.safer_down_here:		// Single Game acheivement
				if (this.DashTrapsSlidUnder >= 25) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.moneybags:			// Progressive acheivement
				if (this.TotalCoinsCollected >= 1000) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.ohshiny:				// Single Game acheivement
				if (this.DashCoinsCollected >= 100) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.im_a_survivor:		// Progressive acheivement
				if (this.TotalKnockOutCount >= 100) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.the_end:				// Custom bonus acheivement
				if (this.StoryCompleteEasy || this.StoryCompleteHard) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.master_goat:			// Custom bonus acheivement
				if (this.StoryCompleteHard) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.how_could_you:		// Progressive acheivement
				if (this.TotalMenuCharacterPokes >= 20) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.keen_eye:				// Custom bonus acheivement
				if (this.EasterEggsDiscovered) {
					this.UnlockAchievement (achievement);
				}
				break;
			case Achievement.stumped:				// Custom bonus acheivement
				if (this.PushedOffStump) {
					this.UnlockAchievement (achievement);
				}
				break;
			}
		}

		// Store stats in the Steam database. 
		if (this._storeStats) {
			// Uploads every stat, including dash values that are never read back.
			SteamUserStats.SetStat ("distance_travelled", this.TotalDistanceTravelled);
			SteamUserStats.SetStat ("distance_travelled_dash", this.DashDistanceTravelled);
			SteamUserStats.SetStat ("traps_jumped", this.TotalTrapsJumpedOver);
			SteamUserStats.SetStat ("traps_jumped_dash", this.DashTrapsJumpedOver);
			SteamUserStats.SetStat ("traps_slide", this.TotalTrapsSlidUnder);
			SteamUserStats.SetStat ("traps_slide_dash", this.DashTrapsSlidUnder);
			SteamUserStats.SetStat ("total_coins_collected", this.TotalCoinsCollected);
			SteamUserStats.SetStat ("dash_coins_collected", this.DashCoinsCollected);
			SteamUserStats.SetStat ("knockout_count", this.TotalKnockOutCount);
			SteamUserStats.SetStat ("egg_poke_count", this.TotalMenuCharacterPokes);

			// If StoreStats fails the flag stays set, so the upload is retried next frame.
			bool ret = SteamUserStats.StoreStats ();
			this._storeStats = !ret;
		}
	}

	/// <summary>
	/// Store a new record on Steam servers.
	/// </summary>
	public void StoreStats ()
	{
		// Only marks stats for upload. Update sends them once stats are valid.
		this._storeStats = true;
	}

	/// <summary>
	/// Notification when the overlay state changes.
	/// </summary>
	private void OnGameOverlayActivated (GameOverlayActivated_t pCallback)
	{
		if (pCallback.m_bActive != 0) {
			Debug.Log ("Steam Overlay has been activated");
		
		} else {
			Debug.Log ("Steam Overlay has been closed");
		}
	}
	#endregion Realtime Stats Checking and Processing
    #endregion Unity Messages / Events

    #region Static Methods
	/// <summary>
	/// Return the nickname of the local account holder
	/// </summary>
	public static string GetUsername ()
	{
		// Caches the first non-empty name for the process. Returns null when Steam is not
		// initialised and nothing is cached.
		if (!string.IsNullOrEmpty (_steamName)) {
			return _steamName;
		}
		if (!SteamManager.Initialized) {
			return null;
		}
		_steamName = SteamFriends.GetPersonaName ();
		return _steamName;
	}

	/// <summary>
	/// Returns the unique steam ID of the local account holder as a string.
	/// </summary>
	public static string GetUniqueSteamID ()
	{
		// Returns an empty string rather than null when Steam is not initialised.
		if (!SteamManager.Initialized) {
			return string.Empty;
		}

		CSteamID sid = SteamUser.GetSteamID ();
		// Invariant culture keeps the 64-bit ID as plain digits whatever the locale.
		return (sid.m_SteamID.ToString (CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Reset all the achievements in game. Used for debugging only.
	/// </summary>
	public static void ResetStatsAndAchievements ()
	{
		if (!SteamManager.Initialized) {
			return;
		}

		// Reset Achievements
		SteamUserStats.ResetAllStats (true);
		// Reloads afterwards so the received callback refreshes the local fields and Achieved
		// flags.
		SteamUserStats.RequestCurrentStats ();
	}
    #endregion Static Methods

    #region Nested Classes
	/// <summary>
	/// The static flags are never reset here, so they last for the whole process. All four must be
	/// set in the same run for keen_eye.
	/// </summary>
	public static class AchievementHelper
	{
		public static bool PushedOffAPlatform = false;
		public static bool MakeItRain = false;
		public static bool TheSkyIsSpinning = false; 
		public static bool ImStumped = false;

		public static void CheckKeenEyeAchievement ()
		{
			// Requires Instance to be set when all four flags are true.
			if (PushedOffAPlatform && MakeItRain && TheSkyIsSpinning && ImStumped) {
				SteamFunctions.Instance.EasterEggsDiscovered = true;
			}
		}
	}
    #endregion Nested Classes

    #region Properties
	/// <summary>
	/// Singleton instance for this class
	/// </summary>
	public static SteamFunctions Instance { get; private set; }

	/// <summary>
	/// A list of all the Achievements
	/// </summary>
	public AchievementT[] Achievements = new AchievementT[]
	{
		new AchievementT(Achievement.gallop_for_gold, "Gallop for Gold!", "Run a total of 1000 meters."),
		new AchievementT(Achievement.sprinter, "Sprinter", "Run at least 150 meters in a Single Portal Run."),
		new AchievementT(Achievement.cant_touch_this, "Can't touch this!", "Jump over a total of 150 traps."),
		new AchievementT(Achievement.jump_for_your_life, "Jump for your life!", "Jump over 25 Traps in a single Portal Run."),
		new AchievementT(Achievement.bellyslider, "Bellyslider", "Slide under a total of 150 Traps."),
		new AchievementT(Achievement.safer_down_here, "It looks safer down here!", "Slide under 25 Traps in a single Portal Run."),
		new AchievementT(Achievement.moneybags, "Mr Moneybags!", "Collect a total of 1,000 Coins."),
		new AchievementT(Achievement.ohshiny, "Oooh, Shiny!", "Collect 100 Coins in a single Portal Run."),
		new AchievementT(Achievement.im_a_survivor, "I'm a Survivor!", "Get Knocked Out 100 times."),
		new AchievementT(Achievement.the_end, "The End", "Completed the Story."),
		new AchievementT(Achievement.master_goat, "Master Goat", "Complete the Story in Hard Mode."),
		new AchievementT(Achievement.how_could_you, "How could you!?", "Push Tempo and/or Chubbs off of the platforms in the Main Menu at least 20 times."),
		new AchievementT(Achievement.keen_eye, "Keen Eye", "Discover all of the Easter Eggs at least once in a single play-through."),
		new AchievementT(Achievement.stumped, "Stumped!", "Made a character fall off of 'The Stump'.")
	};

	///	<summary>
	/// Progressive stats
	/// </summary>
	public float TotalDistanceTravelled = 0; 
	public int TotalTrapsJumpedOver = 0;
	public int TotalTrapsSlidUnder = 0;
	public int TotalCoinsCollected = 0;
	public int TotalKnockOutCount = 0;
	public int TotalMenuCharacterPokes = 0;
	/// <summary>
	/// The story flags are only set true by Statistics, never cleared there.
	/// </summary>
	public bool StoryCompleteEasy = false, StoryCompleteHard = false;
	public bool PushedOffStump = false;

	/// <summary>
	/// Single Game Stats
	/// </summary>
	public float DashDistanceTravelled = 0;
	/// <summary>
	/// Single-run values, not loaded from Steam and not reset in this class.
	/// </summary>
	public int DashTrapsJumpedOver = 0;
	public int DashTrapsSlidUnder = 0;
	public int DashCoinsCollected = 0;
	public bool EasterEggsDiscovered = false;
	#endregion Properties

	#region Members
	/// <summary>
	/// Are Stats loading?
	/// </summary>
	private bool _statsRequested;

	/// <summary>
	/// Stats and Achievements successfully loaded?
	/// </summary>
	private bool _statsValid;

	/// <summary>
	/// Are Stats pending storage?
	/// </summary>
	private bool _storeStats;

	/// <summary>
	/// Storage for the username
	/// </summary>
	private static string _steamName;
	#endregion Members
    #region Callback
	protected Callback<UserStatsReceived_t> UserStatsReceivedCallback;
	protected Callback<UserStatsStored_t> UserStatsStoredCallback;
	protected Callback<UserAchievementStored_t> UserAchievementStoredCallback;
	protected Callback<GameOverlayActivated_t> GameOverlayActivatedCallback;

	/// <summary>
	/// Useful info from the Steam Servers
	/// </summary>
	private CGameID _gameID;
    #endregion Callback
}
