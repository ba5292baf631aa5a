/*
 * Registers the assets and the level builder with Host, loads "Level 1", holds W and steps up to
 * 1800 frames. Each frame it prints changes in game state, coin count and whole seconds of the
 * timer. It returns 0 once the state is FINISH and the level-complete panel is showing, and
 * otherwise 1.
 */
using System;
using UnityEngine;

// The host's part of issue 13: loads "Level 1" as Unity would, holds the run key, runs frames and prints what the game does.
public static class Program
{
	public static int Main()
	{
		GameAssets.Register();
		Host.RegisterScene("Level 1", FirstLevel.Build);
		Application.LoadLevel("Level 1");
		Input.SetKey(KeyCode.W, true); // "Tempo Up", as InputSetup binds it

		e_GameState? state = null;
		int coins = 0, second = 0;
		for (int frame = 0; frame < 60 * 30; frame++)
		{
			Host.Frames();
			Level_Manager level = Level_Manager.Instance;
			// Instance is null until the loaded level's manager exists.
			if (level == null) continue;
			// state starts null, so the first state seen is always printed.
			if (level.Game_State != state) Console.WriteLine("{0,6:0.00}s  state {1}", Time.time, state = level.Game_State);
			if (level.Coins != coins) Console.WriteLine("{0,6:0.00}s  coin collected: {1} (HUD {2}, score {3})", Time.time, coins = level.Coins, LevelUI.instance.uiInGame.txtCoins.text, PlayerPrefs.GetInt("Score"));
			// second holds the last whole second printed. A timer of 2.3 prints once and sets
			// second to 2, so the next line waits for 3.0.
			if ((int)level.Timer > second) Console.WriteLine("{0,6:0.00}s  timer {1:0.0}, Tempo at z = {2:0.0}", Time.time, level.Timer, level.PlayerList[0].transform.position.z, second = (int)level.Timer);
			UI_LevelCompleted complete = LevelUI.instance.uiLevelComplete;
			if (state == e_GameState.FINISH && complete.gameObject.activeSelf)
			{
				Console.WriteLine("Level complete: time {0}, coins {1}, {2} (best time saved: {3:0.00}s)", complete.txtTimeTaken.text,
					complete.txtGoldCollected.text, complete.image.texture.name, Statistics.GetTimeForLevel("Level 1"));
				return 0;
			}
		}
		Console.WriteLine("The level did not finish.");
		return 1;
	}
}
