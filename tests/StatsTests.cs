/*
 * Checks statistics kept in PlayerPrefs, Steam stats and achievements, stickers and the unlock
 * pop-ups. Load builds the first level's layout under any level name and holds W so the goat runs;
 * RunUntil then waits for the level-complete screen. Steam signs in a user with the given stat on
 * the server and adds a SteamManager object carrying SteamFunctions, then lets three frames pass.
 * Achieved and Stat read results back through SteamUserStats. Popup and PopupY read the unlock
 * pop-up's RawImages, so they need a PopupUnlock instance to exist.
 */
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 12: statistics in PlayerPrefs, Steam achievements, stickers and unlock pop-ups.
public class StatsTests : EngineTest
{
	public StatsTests()
	{
		GameAssets.Register();
	}

	// The first level's layout loaded under the given name (with what the test adds to its scene), the run key held.
	static void Load(string level, Action addToScene = null)
	{
		// The scene is registered under the given name, so one layout serves as Level 1 or Level
		// 5. The test's own objects are added after FirstLevel.Build.
		Host.RegisterScene(level, () => { FirstLevel.Build(); if (addToScene != null) addToScene(); });
		Application.LoadLevel(level);
		Input.SetKey(KeyCode.W, true);
	}

	static bool LevelComplete()
	{
		// Returns false until LevelUI exists, so polling it before the level has loaded just keeps
		// waiting.
		return LevelUI.instance != null && LevelUI.instance.uiLevelComplete.gameObject.activeSelf;
	}

	// Steam signed in, the user's stats on the server as given; SteamFunctions on the main menu's SteamManager object
	// (which keeps it across loads) has received them.
	static void Steam(string stat = null, int value = 0)
	{
		SteamAPI.AppId = 480;
		SteamManager.Initialized = true;
		// The stats are requested and the callbacks run before the optional stat is set.
		SteamUserStats.RequestCurrentStats();
		SteamAPI.RunCallbacks();
		if (stat != null) SteamUserStats.SetStat(stat, value);
		var go = new GameObject("SteamManager");
		go.AddComponent<SteamManager>();
		go.AddComponent<SteamFunctions>();
		Host.Frames(3);
	}

	static bool Achieved(SteamFunctions.Achievement a)
	{
		bool got;
		// Achievements are looked up by the enum member's name.
		SteamUserStats.GetAchievement(a.ToString(), out got);
		return got;
	}

	static int Stat(string name)
	{
		int v;
		SteamUserStats.GetStat(name, out v);
		return v;
	}

	// The pop-up's background and icon.
	static string[] Popup()
	{
		RawImage[] images = PopupUnlock.instance.GetComponentsInChildren<RawImage>();
		// Takes the first RawImage as the background and the second as the icon, in child order.
		return new[] { images[0].texture.name, images[1].texture.name };
	}

	static float PopupY()
	{
		// The pop-up test expects 50 while it is hidden above the top edge and -50 when it is
		// fully in.
		return PopupUnlock.instance.GetComponentInChildren<RawImage>().rectTransform.anchoredPosition.y;
	}

	[Fact]
	public void Statistics_LevelRunKeepsScoreBestTimeCompletionAndDistance()
	{
		// Nonzero level death and restart counts before the run; finishing is expected to reset
		// both to 0.
		Statistics.SaveLevelDeathCounter(2);
		Statistics.SaveLevelRestartCounter(1);
		Steam();
		Load("Level 1");
		RunUntil(LevelComplete);
		Host.Frames(40);	// the distance counter's next tick

		// The run is expected to collect 3 coins.
		Assert.Equal(3, Statistics.GetScore());
		Assert.True(Statistics.GetLevelCompleted("Level 1"));
		Assert.Equal(Level_Manager.Instance.Timer, Statistics.GetTimeForLevel("Level 1"));
		float distance = Statistics.GetTotalDistanceTravelled();
		Assert.InRange(distance, 4f, 7f);
		Assert.Equal(0, Statistics.GetLevelDeathCounter());
		Assert.Equal(0, Statistics.GetLevelRestartCounter());
		// Level_Manager stored them on Steam at the finish.
		float stored;
		SteamUserStats.GetStat("distance_travelled", out stored);
		// The distance stored on Steam must match the local total exactly.
		Assert.Equal(distance, stored);
		Assert.Equal(3, Stat("total_coins_collected"));
	}

	[Fact]
	public void Statistics_BestTimeAndDashDistanceKeptOnlyWhenBetter()
	{
		Application.LoadLevel("Level 2");
		Host.Frames(1);
		// Times 40, 50 and 30 in turn: 50 is slower than 40 and is not kept, 30 is faster, so 30
		// remains.
		foreach (float time in new[] { 40f, 50f, 30f }) Statistics.SaveTimeForLevel(time);
		Statistics.SetDashBestDistance(100f);
		// 80 after 100 is worse, so the dash best stays 100; it is read back through
		// GetTotalDistanceTravelled(true).
		Statistics.SetDashBestDistance(80f);

		Assert.Equal(30f, Statistics.GetTimeForLevel("Level 2"));
		Assert.Equal(100f, Statistics.GetTotalDistanceTravelled(true));
	}

	[Fact]
	public void Steam_StatsReachingThresholdUnlockAndAreStored()
	{
		// knockout_count starts at 99, so the one death below brings it to 100 and unlocks
		// im_a_survivor.
		Steam("knockout_count", 99);
		Statistics.AddToTotalDeathCounter(1);	// a goat drowned (Kill_Platform)
		// Three jumped traps are stored but do not unlock cant_touch_this.
		Statistics.AddToJumpTraps(3);
		Host.Frames(2);

		Assert.True(Achieved(SteamFunctions.Achievement.im_a_survivor));
		Assert.False(Achieved(SteamFunctions.Achievement.cant_touch_this));
		Assert.Equal(100, Stat("knockout_count"));
		Assert.Equal(3, Stat("traps_jumped"));
		Assert.Equal(1, Statistics.GetTotalDeaths());

		// Coins below the threshold wait for the next store: the loading screen's.
		Statistics.AddToScore(5);
		Host.Frames(2);
		Assert.Equal(0, Stat("total_coins_collected"));
		LoadScreen.Instance.LoadLevel("Level Select");
		Host.Frames(2);
		Assert.Equal(5, Stat("total_coins_collected"));
		RunUntil(() => !LoadScreen.IsBusy);	// a static: the next test must not find it busy
		Assert.False(Achieved(SteamFunctions.Achievement.moneybags));

		// AchievementHelper: all four easter eggs make a keen eye.
		SteamFunctions.AchievementHelper.PushedOffAPlatform = SteamFunctions.AchievementHelper.MakeItRain = SteamFunctions.AchievementHelper.TheSkyIsSpinning = true;
		// Three of the four flags are set, so no keen_eye yet.
		SteamFunctions.AchievementHelper.CheckKeenEyeAchievement();
		Host.Frames(2);
		Assert.False(Achieved(SteamFunctions.Achievement.keen_eye));
		SteamFunctions.AchievementHelper.ImStumped = true;
		SteamFunctions.AchievementHelper.CheckKeenEyeAchievement();
		// The flags are static and reset here, so no later test starts with them set.
		SteamFunctions.AchievementHelper.PushedOffAPlatform = SteamFunctions.AchievementHelper.MakeItRain = SteamFunctions.AchievementHelper.TheSkyIsSpinning = SteamFunctions.AchievementHelper.ImStumped = false;
		Host.Frames(2);
		Assert.True(Achieved(SteamFunctions.Achievement.keen_eye));
	}

	[Theory]
	[InlineData(" Easy", false)]
	[InlineData("", true)]
	public void Steam_StoryCompletedUnlocksTheEndAndInHardModeMasterGoat(string difficulty, bool hard)
	{
		// Before each level is marked, the_end is still locked; only the tenth completion unlocks
		// it. Levels named with " Easy" count toward the_end but not toward master_goat.
		Steam();
		for (int level = 1; level <= 10; level++)
		{
			Assert.False(Achieved(SteamFunctions.Achievement.the_end));
			Statistics.SetLevelCompleted("Level " + level + difficulty, true);
			Host.Frames(2);
		}
		Assert.True(Achieved(SteamFunctions.Achievement.the_end));
		Assert.Equal(hard, Achieved(SteamFunctions.Achievement.master_goat));
	}

	[Fact]
	public void Sticker_TouchedInLevelSavedCountedAndUnlocksItem()
	{
		Host.MakingAssets = true;
		// The catalogue's first Tempo item gets an icon and two stickers, Bell and Horn. Bell is
		// already collected, so touching Horn completes the set.
		ShopItem hat = ItemManager.instance.tempoEqp[0];
		hat.iconPath = "Icons/Hat";
		Resources.Register("Icons/Hat", Tex("Hat Icon"));
		hat.unlockByCollectibles = new[] { new GameObject("Bell"), new GameObject("Horn") };
		Host.MakingAssets = false;
		PlayerPrefsX.SetBool("BellSticker Collected", true);	// found in an earlier level
		StickersObject horn = null;
		Load("Level 1", () =>
		{
			var go = new GameObject("Horn");
			go.tag = "Sticker";
			// Set at z = 12 on the goat's path, with a trigger collider, so the running goat
			// touches it.
			go.transform.position = new Vector3(0, 1, 12);
			go.AddComponent<MeshRenderer>().material.mainTexture = Tex("Horn");
			go.AddComponent<BoxCollider>().isTrigger = true;
			horn = go.AddComponent<StickersObject>();
		});

		RunUntil(() => horn != null && horn.Collected);
		Assert.True(PlayerPrefsX.GetBool("HornSticker Collected"));
		// A collected sticker's renderer is switched off.
		Assert.False(horn.renderer.enabled);
		Assert.Equal(new[] { "Horn" }, LevelState.GetStickersCollected());
		// The first pop-up shows the sticker's own texture on the collectible background; the next
		// shows the unlocked item's icon on the item background.
		Assert.Equal(new[] { "BgCollectible", "Horn" }, Popup());
		RunUntil(() => Popup()[1] == "Hat Icon");
		Assert.Equal("BgItem", Popup()[0]);

		RunUntil(LevelComplete);
		// The level-complete screen lists the sticker's texture.
		Assert.Equal("Horn", LevelUI.instance.uiLevelComplete.imageStickers[0].texture.name);
	}

	[Fact]
	public void StickerGallery_ShowsCollectedWithInformationAndEscapeGoesBack()
	{
		PlayerPrefsX.SetBool("HornSticker Collected", true);
		MainCamera();
		new GameObject("Input").AddComponent<InputSetup>();
		// Horn sits at x = 0 and Bell at x = 2, both at z = 5. Only Horn is collected, so Bell is
		// expected hidden.
		DisplayInformation horn = GalleryItem("Horn", 0), bell = GalleryItem("Bell", 2);
		var plane = new GameObject("Information Plane");
		plane.tag = "Sticker Information";
		plane.AddComponent<MeshRenderer>();
		var gallery = new GameObject("Gallery").AddComponent<CollectiblesManager>();
		gallery.StickersList = new[] { horn.gameObject, bell.gameObject };
		gallery.stickInfoPlane = plane.AddComponent<StickerInfoPlane>();
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);	// on the horn

		Host.Frames(1);
		Assert.False(bell.gameObject.activeSelf);
		Assert.False(plane.activeSelf);
		Assert.Equal(1.5f, horn.transform.localScale.x);	// hovered
		Input.mousePosition = Vector3.zero;	// away: back to its size; over it again: hovered once more, not grown
		Host.Frames(1);
		Assert.Equal(1f, horn.transform.localScale.x);
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Host.Frames(1);
		Assert.Equal(1.5f, horn.transform.localScale.x);
		Click();
		Assert.True(plane.activeSelf);
		// The click shows the hovered sticker's Information texture on the plane.
		Assert.Same(horn.Information, plane.renderer.material.mainTexture);

		// The first Escape closes the information plane; the second leaves for Level Select.
		Press(KeyCode.Escape);
		Assert.False(plane.activeSelf);
		Press(KeyCode.Escape);
		RunUntil(() => Application.loadedLevelName == "Level Select" && !LoadScreen.IsBusy);
	}

	static DisplayInformation GalleryItem(string name, float x)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, 0, 5);
		go.AddComponent<BoxCollider>();
		var info = go.AddComponent<DisplayInformation>();
		// With 0.5 as newScaleSize, a hovered sticker grows from scale 1 to 1.5 and no further.
		info.newScaleSize = 0.5f;
		info.Information = Tex(name + " Information");
		return info;
	}

	[Fact]
	public void PopupUnlock_SlidesInQueuedPopupsOneAfterAnother()
	{
		// Two pop-ups are queued: the Item one shows at once on BgItem while the Collectible one
		// waits.
		PopupUnlock.AddToQueue(PopupUnlock.PopupUnlockType.Item, Tex("Hat"));
		PopupUnlock.AddToQueue(PopupUnlock.PopupUnlockType.Collectible, Tex("Horn"));
		Assert.Equal(new[] { "BgItem", "Hat" }, Popup());
		Assert.Equal(50f, PopupY());	// above the top edge

		Host.Frames(6);
		// After six frames it is partway down, between the hidden 50 and the shown -50.
		Assert.InRange(PopupY(), -49f, 49f);
		Host.Frames(30);
		Assert.Equal(-50f, PopupY());
		Host.Frames(150);	// stays 2 s, slides out in 0.5 s: then the next
		Assert.Equal(new[] { "BgCollectible", "Horn" }, Popup());
		// Once the second pop-up is done, it is back at the hidden 50.
		Host.Frames(200);
		Assert.Equal(50f, PopupY());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LevelFive_FirstCompletionAnnouncesNewPlaces(bool easyDoneBefore)
	{
		// If Level 5 Easy was done before, finishing Level 5 announces nothing and no pop-up
		// exists.
		Statistics.SetLevelCompleted("Level 5 Easy", easyDoneBefore);
		Load("Level 5");
		RunUntil(LevelComplete);
		Host.Frames(1);	// Level_Manager's update at the finish

		Assert.True(Statistics.GetLevelCompleted("Level 5"));
		if (easyDoneBefore)
		{
			Assert.Null(UnityEngine.Object.FindObjectOfType<PopupUnlock>());
			return;
		}
		// The places pop-ups follow one another, Lilipad first and Portal later.
		Assert.Equal(new[] { "BgPlaces", "PlacesLilipad" }, Popup());
		RunUntil(() => Popup()[1] == "PlacesPortal");
	}
}
