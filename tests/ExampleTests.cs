using UnityEngine;
using Xunit;

// Issue 13: the example does the host's part and plays the first level to its level-complete screen.
public class ExampleTests : EngineTest
{
	[Fact]
	public void Example_PlaysTheFirstLevelToTheLevelCompleteScreen()
	{
		// Zero is the success exit code.
		Assert.Equal(0, Program.Main());
		Assert.Equal(e_GameState.FINISH, Level_Manager.Instance.Game_State);
		Assert.True(LevelUI.instance.uiLevelComplete.gameObject.activeSelf);
		// Three gold, as in LevelTests when the first level is walked straight through.
		Assert.Equal("3", LevelUI.instance.uiLevelComplete.txtGoldCollected.text);
	}
}
