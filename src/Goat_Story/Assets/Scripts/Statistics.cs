/*
 * Static accessors over PlayerPrefs for level times, counters, score, completion flags and
 * distances. Most "AddTo" methods also add the same amount to the matching running total on
 * SteamFunctions.Instance when it exists, then write the new sum locally. Marking a level complete
 * re-derives the story completion flags that SteamFunctions.Update turns into achievements.
 */
using UnityEngine;

/// <summary>
/// A bunch of static helper methods which stores data to the player prefs
/// </summary>
public class Statistics : MonoBehaviour 
{
	#region Static Methods
	#region Level Stats
	#region Level Times
	public static void SaveTimeForLevel (float newtime)// saving the best time for a level
	{ 
		// A stored 0 means no time recorded yet, so any time is saved. Otherwise only a faster
		// time replaces it: with 42.5 stored, 40 is saved and 45 is ignored.
		if (GetTimeForLevel(Application.loadedLevelName) == 0) {
			PlayerPrefs.SetFloat(Application.loadedLevelName + "Best Time Taken", newtime);
				
		} else if (GetTimeForLevel(Application.loadedLevelName) > newtime) {
				PlayerPrefs.SetFloat(Application.loadedLevelName + "Best Time Taken", newtime);
		}
	}
		
	public static float GetTimeForLevel (string levelName) 
	{
		return PlayerPrefs.GetFloat(levelName + "Best Time Taken", 0);
	}
	#endregion Level Times

	#region Total Deaths
	public static void AddToTotalDeathCounter (int deaths)
	{
		// Steam's total is updated only when the Steam object exists. The local counter is always
		// updated.
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalKnockOutCount += deaths;
		}
		PlayerPrefs.SetInt("Death Counter", GetTotalDeaths() + deaths);
	}
		
	public static int GetTotalDeaths () 
	{
		return PlayerPrefs.GetInt("Death Counter", 0);
	}
	#endregion Total Deaths

	#region Score
	public static void AddToScore (int score)
	{
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalCoinsCollected += score;
		}
		// A missing key reads as 0, so the first call simply stores the given amount.
		PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") + score);
	}

	public static void SubtractFromScore (int score)
	{
		// Unlike AddToScore, this leaves the Steam coin total alone. ShopTransactions.BuyItem
		// calls it only after CanBuy has checked the score.
		PlayerPrefs.SetInt("Score", PlayerPrefs.GetInt("Score") - score);
	}
		
	public static int GetScore ()
	{
		return PlayerPrefs.GetInt("Score");
	}
	#endregion Score

	#region Level Death Counter
	public static void SaveLevelDeathCounter (int deathIndex) 
	{ 
		PlayerPrefs.SetInt("Level Death Counter", deathIndex);
	} 
		
	public static int GetLevelDeathCounter ()
	{ 
		return PlayerPrefs.GetInt("Level Death Counter", 0);
	}
		
	public static void ResetLevelDeathCounter ()
	{
		PlayerPrefs.SetInt("Level Death Counter", 0);
	}
	#endregion Level Death Counter

	#region Restart Counter
	public static void SaveLevelRestartCounter (int count) 
	{ 
		PlayerPrefs.SetInt("Level Restart Counter", count);
	} 
		
	public static int GetLevelRestartCounter ()
	{ 
		return PlayerPrefs.GetInt("Level Restart Counter", 0);
	}
		
	public static void ResetLevelRestartCounter ()
	{
		PlayerPrefs.SetInt("Level Restart Counter", 0);
	}
	#endregion Restart Counter

	#region Completion States
	public static void SetLevelCompleted (string levelName, bool isCompleted) 
	{ 
		PlayerPrefsX.SetBool(levelName + "Completed", isCompleted);
		// Saving to disk before the completion check keeps the new flag stored even if later steps
		// fail.
		PlayerPrefs.Save ();
		CheckLevelCompletionState ();
	} 
		
	public static bool GetLevelCompleted (string levelName)
	{
		return PlayerPrefsX.GetBool(levelName + "Completed", false);
	}
		
	private static void CheckLevelCompletionState ()
	{
		// Without the Steam object there is nowhere to record story completion.
		if (SteamFunctions.Instance == null) {
			return;
		}

		var completedEasy = false;
		var completedHard = false;
		// Survival counts if level 10 is finished on either difficulty.
		var completedSurvival = PlayerPrefsX.GetBool ("Level 10 EasyCompleted", false)
			|| PlayerPrefsX.GetBool ("Level 10Completed", false);

		// The scan is skipped once the flag is set, so completion is never cleared again.
		if (!SteamFunctions.Instance.StoryCompleteEasy) {
			completedEasy = true;

			// If you can't find any level that's uncompleted, then the game has been completed
			for (int level = 1; level < 11; level++) {
				// Easy keys have a space before "EasyCompleted", for example "Level 3
				// EasyCompleted".
				if (!PlayerPrefsX.GetBool ("Level " + level + " EasyCompleted", false)) {
					completedEasy = false;
					break;
				}
			}
		}

		if (!SteamFunctions.Instance.StoryCompleteHard) {
			completedHard = true;

			// If you can't find any level that's uncompleted, then the game has been completed
			for (int level = 1; level < 11; level++) {
				// Hard keys are the bare level name plus "Completed", for example "Level
				// 3Completed".
				if (!PlayerPrefsX.GetBool ("Level " + level + "Completed", false)) {
					completedHard = false;
					break;
				}
			}
		}

		// If hard mode is complete, then do easy mode too.
		if (completedHard) {
			SteamFunctions.Instance.StoryCompleteEasy = true;
			SteamFunctions.Instance.StoryCompleteHard = true;
		}

		// If easy mode is complete, or survival mode is complete, then complete easy mode.
		if (completedEasy || completedSurvival) {
			SteamFunctions.Instance.StoryCompleteEasy = true;
		}
	}
	#endregion Completion States

	#region Total Trap Jump/Slide
	public static void AddToJumpTraps (int inc) 
	{ 
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalTrapsJumpedOver += inc;
		}
		PlayerPrefs.SetInt("TotalTrapsJumped", GetTrapsJumped() + inc);
	} 
		
	public static int GetTrapsJumped () 
	{
		return PlayerPrefs.GetInt("TotalTrapsJumped", 0);
	}
		
	public static void AddToSlideTraps (int inc) 
	{ 
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalTrapsSlidUnder += inc;
		}
		PlayerPrefs.SetInt("TotalTrapsSlid", GetTrapsSlid() + inc);
	} 
		
	public static int GetTrapsSlid ()
	{
		return PlayerPrefs.GetInt("TotalTrapsSlid", 0);
	}
	#endregion Total Trap Jump/Slide

	#region Menu Character
	public static void AddToPokedMenuChar (int inc) 
	{ 
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalMenuCharacterPokes += inc;
		}
		PlayerPrefs.SetInt("PokedMenuChar", GetPokedMenuCharCount() + inc);
	} 
		
	public static int GetPokedMenuCharCount () 
	{
		return PlayerPrefs.GetInt("PokedMenuChar", 0);
	}
	#endregion Menu Character

	#region Distance Travelled
	public static void AddToTotalDistanceTravelled (float inc) 
	{ 
		if (SteamFunctions.Instance != null) {
			SteamFunctions.Instance.TotalDistanceTravelled += inc;
		}
		PlayerPrefs.SetFloat("TotalDistanceTravelled", GetTotalDistanceTravelled() + inc);
	} 
		
	public static float GetTotalDistanceTravelled (bool survivalMode = false) 
	{
		// Passing true reads the best single-run distance rather than the lifetime total.
		return PlayerPrefs.GetFloat(survivalMode ? "BestDistanceDash" : "TotalDistanceTravelled", 0);
	}
		
	public static void SetDashBestDistance (float val) 
	{ 
		var prev = GetTotalDistanceTravelled(true);
		// Only a new maximum is stored. With 120 stored, 150 replaces it and 100 is ignored.
		if (val > prev) {
			PlayerPrefs.SetFloat("BestDistanceDash", val);
		}
	}
	#endregion Distance Travelled
	#endregion Level Stats
	#endregion
}
