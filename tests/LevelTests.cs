/*
 * Plays Level 1, built by FirstLevel, through key presses, mouse clicks and frames, then checks
 * the goats' states, the level manager's game state and timer, the UI panels and saved statistics.
 * Each test loads through Load, which clears static LevelState, registers assets and the scene,
 * and runs two frames. Frame counts stand for time: 60 frames advance the level timer by about one
 * second. Some tests skip play with Finish, which sets the timer and jumps straight to FINISH.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 6: a story level played through Level_Manager, the goats, the UI_* panels and the level's objects (example/FirstLevel).
public class LevelTests : EngineTest
{
	/// <summary>
	/// Both properties reread the singletons on every use, so after a reload they name the new
	/// scene's objects.
	/// </summary>
	static Level_Manager Level { get { return Level_Manager.Instance; } }
	static LevelUI UI { get { return LevelUI.instance; } }

	// Loads "Level 1" as a fresh game would (LevelState is static and outlives scenes, not runs).
	static void Load(Action build)
	{
		LevelState.Reset();
		GameAssets.Register();
		Host.RegisterScene("Level 1", build);
		Application.LoadLevel("Level 1");
		Host.Frames(2);
	}

	/// <summary>
	/// With no goats given, Tempo plays alone; the first player is returned.
	/// </summary>
	static PlayerController Play(params e_Character[] goats)
	{
		Load(() => FirstLevel.Build(goats.Length == 0 ? new[] { e_Character.Tempo } : goats));
		return Level.GetPlayer(0);
	}

	/// <summary>
	/// The key is released after the frames, but no frame runs after the release.
	/// </summary>
	static void Hold(KeyCode key, int frames) { Input.SetKey(key, true); Host.Frames(frames); Input.SetKey(key, false); }

	/// <summary>
	/// Single throws unless exactly one button under the panel has that name; one frame runs after
	/// the press.
	/// </summary>
	static void Click(Component panel, string button)
	{
		// Because this class declares its own Click, Fixture's Click is hidden here and must be
		// called as Fixture.Click.
		panel.GetComponentsInChildren<Button>().Single(b => b.name == button).Press();
		Host.Frames();
	}

	/// <summary>
	/// The timer is set before the state change, so the completion screen judges that time, not the
	/// time actually played.
	/// </summary>
	static void Finish(float time)
	{
		Level.Timer = time;
		Level.ChangeGameState(e_GameState.FINISH);
	}

	[Fact]
	public void GoatControl_RunsTurnsSlidesJumpsSkidsAndDiesOnATrap()
	{
		PlayerController goat = Play();
		// A 20 by 1 by 20 tile whose top is level with the goat's feet.
		Box("Tile", goat.transform.position + Vector3.down * 0.5f, new Vector3(20, 1, 20), false).AddComponent<ChangeDustParticle>();  // its dust unset
		Host.Frames();
		Hold(KeyCode.W, 30);
		Assert.Equal(PlayerController.e_State.RUN, goat.PlayerState);
		Assert.True(goat.transform.position.z > 1);
		Hold(KeyCode.D, 30);
		Assert.True(goat.transform.forward.x > 0.9f && goat.transform.position.x > 0.5f);

		// The slide goes at 12.5 along x, the way the goat faces after turning right; 60 frames
		// later LeftAlt jumps with upward speed above 5.
		Press(KeyCode.LeftShift);
		Assert.True(goat.isSliding);
		Assert.Equal(12.5f, goat.rigidbody.velocity.x, 1);
		Host.Frames(60);
		Press(KeyCode.LeftAlt);
		Assert.Equal(PlayerController.e_State.JUMP, goat.PlayerState);
		Assert.True(goat.rigidbody.velocity.y > 5);
		Host.Frames(60);

		// A skid block under the goat makes it skid; then a spike trigger on it kills it, ending
		// the game and counting 1 death.
		Box("Block", goat.transform.position + Vector3.down * 0.5f, new Vector3(2, 1, 2), false).AddComponent<Block_Skid>().skidSpeed = 30;
		Host.Frames(2);
		Assert.Equal(PlayerController.e_State.SKIDDING, goat.PlayerState);

		Box("Block", goat.transform.position, Vector3.one, true).AddComponent<tBlock_JumpOver>().JumpBlockType = tBlock_JumpOver.e_JumpBlockType.SPIKES;
		Host.Frames(2);
		Assert.Equal(PlayerController.e_State.DIE, goat.PlayerState);
		Assert.Equal(e_GameState.GAMEOVER, Level.Game_State);
		Assert.Equal("1", UI.uiInGame.txtDeaths.text);
	}

	[Fact]
	public void LevelRuns_HudShowsTheCountsAndControlsTimerCountsEscapePausesAndResumes()
	{
		Play();
		UI_InGame hud = UI.uiInGame;
		Assert.Equal("0", hud.txtDeaths.text);
		Assert.False(hud.uiLifes.gameObject.activeSelf);
		Assert.True(hud.uiTutorialA.gameObject.activeSelf);
		Assert.Equal("W", hud.uiTutorialA.txtKeys[0].text);
		Host.Frames(60);
		// 60 frames move the timer about one second.
		Assert.InRange(Level.Timer, 0.95f, 1.05f);

		// Escape swaps the HUD for the pause panel and freezes the timer over 60 frames; pressing
		// it again resumes and the timer moves on.
		Press(KeyCode.Escape);
		float paused = Level.Timer;
		Host.Frames(60);
		Assert.Equal(e_GameState.PAUSE, Level.Game_State);
		Assert.True(UI.uiPause.gameObject.activeSelf && !hud.gameObject.activeSelf);
		Assert.Equal(paused, Level.Timer);

		Press(KeyCode.Escape);
		Assert.Equal(e_GameState.INGAME, Level.Game_State);
		Assert.True(hud.gameObject.activeSelf && !UI.uiPause.gameObject.activeSelf);
		Assert.True(Level.Timer > paused);
	}

	[Fact]
	public void PauseScreen_HowToPlayPagesThroughEachGoatsKeys()
	{
		Play();
		Press(KeyCode.Escape);
		Click(UI.uiPause, "How To Play");
		UI_Instructions help = UI.uiInstructions;
		Assert.Equal(e_GameState.INSTRUCTIONS, Level.Game_State);
		Assert.Equal("W", help.txUp.text);

		// A click 90% across at half height is on the right arrow; it pages to the next goat,
		// whose up key is P and image is Chubbs Controls.
		Input.mousePosition = new Vector3(0.9f * Screen.width, 0.5f * Screen.height, 0); // the right arrow
		Fixture.Click();
		Assert.Equal("P", help.txUp.text);
		Assert.Equal("Chubbs Controls", help.image.texture.name);

		Click(help, "Close");
		Assert.Equal(e_GameState.PAUSE, Level.Game_State);
	}

	[Theory]
	[InlineData("Restart", "Level 1", 1)]
	[InlineData("Level Select", "Level Select", 0)]
	public void PauseScreen_RestartReloadsCountingRestartsAndLevelSelectLeaves(string button, string scene, int restarts)
	{
		// Restart reloads Level 1 and counts one restart, while Level Select leaves with none
		// counted. Either way time scale is 1 and a new Level_Manager is in place after 90 frames.
		Play();
		Level_Manager before = Level;
		Press(KeyCode.Escape);
		Click(UI.uiPause, button);
		Host.Frames(90);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(restarts, Statistics.GetLevelRestartCounter());
		Assert.Equal(1.0f, Time.timeScale);
		Assert.NotSame(before, Level);
	}

	[Fact]
	public void Coin_PickedUpAddsToScoreAndHudAndLeavesTheLevel()
	{
		Play();
		// The coin with the lowest z is reached by holding W 70 frames, and it is deactivated
		// within 40 frames after pickup.
		Coins coin = UnityEngine.Object.FindObjectsOfType<Coins>().OrderBy(c => c.transform.position.z).First();
		Hold(KeyCode.W, 70);
		Assert.Equal(1, Level.Coins);
		Assert.Equal(1, PlayerPrefs.GetInt("Score"));
		Assert.Equal("1", UI.uiInGame.txtCoins.text);
		Host.Frames(40);
		Assert.False(coin.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(KeyCode.Space, "Level 1")]
	[InlineData(KeyCode.Escape, "Level Select")]
	public void GameOver_ShowsTheDeadGoatThenRetriesOrLeaves(KeyCode key, string scene)
	{
		// After 100 frames the game-over panel shows Tempo's death image. Space reloads Level 1
		// into play; Escape goes to Level Select, where no playing level manager remains.
		Play().Die(PlayerController.DeathCause.Obstacle, false);
		Host.Frames(100);
		Assert.True(UI.uiGameOver.gameObject.activeSelf);
		Assert.Equal("Tempo Die", UI.uiGameOver.image.texture.name);

		Press(key);
		Host.Frames(90);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(scene == "Level 1", Level != null && Level.Game_State == e_GameState.INGAME);
	}

	[Fact]
	public void LifeSaver_EachDeathTakesALifeAndReloadsWithTheKeptCoinsAndTime()
	{
		// With the life saver on, 70 frames of W collect the first coin before the deaths.
		PlayerPrefsX.SetBool("LifeSaverEnabled", true);
		Play();
		Hold(KeyCode.W, 70);
		float time = Level.Timer;
		// The first death leaves 2 lives. Each reload restores play with 1 coin kept, a timer no
		// lower than before, and 2 coins still active. The third death, at 0 lives, ends on the
		// game-over panel.
		for (int lifes = 2; lifes >= 0; lifes--)
		{
			Level.GetPlayer(0).Die(PlayerController.DeathCause.Obstacle, false);
			Host.Frames(200);
			Assert.Equal(lifes, LevelState.GetLifes());
			if (lifes == 0) break;
			Assert.Equal(e_GameState.INGAME, Level.Game_State);
			Assert.Equal(1, Level.Coins);
			Assert.Equal("1", UI.uiInGame.txtCoins.text);
			Assert.Equal(lifes.ToString(), UI.uiInGame.txtLifes.text);
			Assert.True(Level.Timer >= time);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Coins>().Count(c => c.gameObject.activeSelf));
		}
		Assert.True(UI.uiGameOver.gameObject.activeSelf);
	}

	[Fact]
	public void Goats_SpawnAtTheirPointsAndWalkToTheirEndPointsToFinish()
	{
		// Tempo spawns at the origin and Chubbs at x = 2. W drives Tempo and P drives Chubbs, and
		// after 300 frames both stand in victory at EndZ + 4 with Chubbs still at x = 2.
		Play(e_Character.Tempo, e_Character.Chubbs);
		PlayerController tempo = Level.GetPlayer(0), chubbs = Level.GetPlayer(1);
		Assert.Equal(new Vector3(0, 0, 0), tempo.transform.position);
		Assert.Equal(new Vector3(2, 0, 0), chubbs.transform.position);
		Assert.Equal("Chubbs", chubbs.name);

		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.P, true);
		Host.Frames(300);
		Assert.Equal(e_GameState.FINISH, Level.Game_State);
		foreach (PlayerController goat in new[] { tempo, chubbs })
		{
			Assert.Equal(PlayerController.e_State.VICTORY, goat.PlayerState);
			Assert.Equal(FirstLevel.EndZ + 4, goat.transform.position.z);
		}
		Assert.Equal(2, chubbs.transform.position.x);
		// Tempo's speech bubble shows one of its levelCompleteSpeech lines.
		Assert.Contains(Speech_Bubble.ForPlayer(tempo).text.text, tempo.levelCompleteSpeech);
	}

	[Fact]
	public void LevelComplete_ShowsTimeCoinsStarsAndStickersAndSavesTheBestTime()
	{
		// A tagged, textured sticker trigger on the goat's path at (0, 1, 12).
		Load(() =>
		{
			FirstLevel.Build();
			GameObject sticker = Box("Level 1 Sticker", new Vector3(0, 1, 12), Vector3.one, true);
			sticker.tag = "Sticker";
			sticker.AddComponent<MeshRenderer>().material.mainTexture = new Texture2D(1, 1);
			sticker.AddComponent<StickersObject>();
		});
		// 300 frames of W finish the run in 3.x seconds with 3 gold and 3 stars, saving the timer
		// as the level's time. The first sticker slot shows the collected sticker's texture and
		// the second stays hidden.
		Input.SetKey(KeyCode.W, true);
		Host.Frames(300);
		UI_LevelCompleted screen = UI.uiLevelComplete;
		Assert.True(screen.gameObject.activeSelf);
		Assert.Matches(@"^3\.\ds$", screen.txtTimeTaken.text);
		Assert.Equal("3", screen.txtGoldCollected.text);
		Assert.Equal("3 Stars", screen.image.texture.name);
		Assert.Equal(Level.Timer, Statistics.GetTimeForLevel("Level 1"));
		Assert.True(screen.imageStickers[0].gameObject.activeSelf && !screen.imageStickers[1].gameObject.activeSelf);
		Assert.Same(GameObject.Find("Level 1 Sticker").renderer.material.mainTexture, screen.imageStickers[0].texture);
	}

	/// <summary>
	/// 30 or 40 seconds give 2 stars, 50 gives 1 and 70 gives none; with the life saver on, 30
	/// seconds still gets only 2.
	/// </summary>
	[Theory]
	[InlineData(30f, true, "2 Stars")]	// without the life saver 3 stars, as in the test above
	[InlineData(40f, false, "2 Stars")]
	[InlineData(50f, false, "1 Star")]
	[InlineData(70f, false, "0 Stars")]
	public void LevelComplete_StarsAgainstTheLevelTimingsAndNoThreeWithTheLifeSaver(float time, bool lifeSaver, string stars)
	{
		PlayerPrefsX.SetBool("LifeSaverEnabled", lifeSaver);
		Play();
		Finish(time);
		Assert.Equal(stars, UI.uiLevelComplete.image.texture.name);
	}

	[Theory]
	[InlineData("Next", "Level 2")]
	[InlineData("Replay", "Level 1")]
	[InlineData("Map", "Level Select")]
	public void LevelComplete_ButtonsLoadTheNextLevelReplayOrTheMap(string button, string scene)
	{
		Play();
		// Finish at 40 seconds reaches the completion screen at once, and 90 frames after the
		// button press the chosen scene is loaded.
		Finish(40);
		Click(UI.uiLevelComplete, button);
		Host.Frames(90);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void Camera_FollowsTheGoatsWhileInGame(int goats)
	{
		// P stays down for the whole test, so with two goats Chubbs walks too. After 60 frames of
		// W the camera sits 8 up and 10 behind the goats' mean position.
		Play(new[] { e_Character.Tempo, e_Character.Chubbs }.Take(goats).ToArray());
		Input.SetKey(KeyCode.P, true);
		Hold(KeyCode.W, 60);
		Vector3 mid = Vector3.zero;
		foreach (PlayerController goat in Level.PlayerList) mid += goat.transform.position / goats;
		Assert.True(mid.z > 3);
		Assert.True(Vector3.Distance(new Vector3(mid.x, 8, mid.z - 10), Camera.main.transform.position) < 0.01f);

		// While paused, the camera stays put when the goat jumps 5 units forward.
		Press(KeyCode.Escape);
		Vector3 cam = Camera.main.transform.position;
		Level.GetPlayer(0).transform.position += Vector3.forward * 5;
		Host.Frames(2);
		Assert.Equal(cam, Camera.main.transform.position);
	}
}
