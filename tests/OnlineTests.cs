/*
 * Plays the first level online with this client as the master. The constructor resets level state,
 * registers assets, goes online with Online(true), loads Level 1 built for Tempo and Chubbs,
 * spawns the partner's Chubbs at (2, 0, 0), and then reads both goats from
 * Level_Manager.PlayerList. PartnerSends and PartnerCalls feed the partner's goat state and RPCs
 * on the level's view and each run a frame, while Sent searches PhotonNetwork.sent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 16: "Level 1" played online: this client (the master, Tempo's) through the game's classes, the partner (Chubbs's)
// through the Photon stand-in's host side: its goat, its RPCs and its goat's state arrive here; what is sent is read back.
public class OnlineTests : EngineTest
{
	/// <summary>
	/// Re-read on every use because a reload replaces the manager, as the game-over test checks
	/// with NotSame.
	/// </summary>
	static Level_Manager Level { get { return Level_Manager.Instance; } }
	readonly PhotonPlayer partner;
	readonly PlayerController tempo, chubbs;

	public OnlineTests()
	{
		LevelState.Reset();
		GameAssets.Register();
		Host.RegisterScene("Level 1", () => FirstLevel.Build(e_Character.Tempo, e_Character.Chubbs));
		partner = Online(true);
		Application.LoadLevel("Level 1");
		Host.Frames();
		PhotonNetwork.SimulateInstantiate(partner, "Prefabs/Characters/Goats/Chubbs", new Vector3(2, 0, 0), Quaternion.identity);
		// Two frames for the partner's goat to join the player list as index 1.
		Host.Frames(2);
		tempo = Level.PlayerList[0];
		chubbs = Level.PlayerList[1];
	}

	void PartnerSends(Vector3 at, PlayerController.e_State state)
	{
		// Position, rotation, state as an int, then 1 in the slot where Tempo's own updates send
		// 0.
		PhotonNetwork.SimulateSerialize(chubbs.GetComponent<PhotonView>(), at, Quaternion.identity, (int)state, 1);
		Host.Frames();
	}

	static void PartnerCalls(string rpc, params object[] args)
	{
		PhotonNetwork.SimulateRPC(Level.GetComponent<PhotonView>(), rpc, args);
		Host.Frames();
	}

	/// <summary>
	/// Matches name and arguments element by element with object equality, so boxed types must
	/// agree: (byte)0 matches a sent byte 0 but not an int 0.
	/// </summary>
	static bool Sent(string rpc, params object[] args) { return PhotonNetwork.sent.Any(m => m.rpc == rpc && m.data.SequenceEqual(args)); }

	[Fact]
	public void PartnersGoat_IsRemoteAndFollowsWhatThePartnerSends_OwnGoatMovesByKeysAndIsSent()
	{
		Assert.False(tempo.isRemotePlayer);
		Assert.True(chubbs.isRemotePlayer);
		Assert.StartsWith("Chubbs", chubbs.name);
		// Tempo's position moves after 30 frames while Chubbs stays at its spawn point.
		Input.SetKey(KeyCode.W, true);  // the keys of playerNo 0, which both goats hold until the partner's state arrives
		Host.Frames(30);
		Assert.True(tempo.transform.position.z > 1);
		Assert.Equal(new Vector3(2, 0, 0), chubbs.transform.position);
		object[] state = PhotonNetwork.sent.Last(m => m.view == tempo.GetComponent<PhotonView>()).data;
		Assert.True(((Vector3)state[0]).z > 0.5f);
		// Tempo's last update carries a position that moved forward, then RUN and 0.
		Assert.Equal(new object[] { (int)PlayerController.e_State.RUN, 0 }, state.Skip(2));
		// This client sends no state for the partner's goat.
		Assert.DoesNotContain(PhotonNetwork.sent, m => m.view == chubbs.GetComponent<PhotonView>());

		PartnerSends(new Vector3(2, 0, 6), PlayerController.e_State.JUMP);
		Assert.Equal(new Vector3(2, 0, 6), chubbs.transform.position);
		Assert.Equal(PlayerController.e_State.JUMP, chubbs.PlayerState);
		Assert.Same(chubbs, Level.GetPlayer(1));
	}

	[Fact]
	public void BothGoatsAtTheirEndPoints_FinishTogether_BothChoosingNextLoadsTheNextLevelForBoth()
	{
		// Chubbs stands 4 units past the end point and reports its trigger; with Tempo not there
		// yet, the game stays in play.
		PartnerSends(new Vector3(2, 0, FirstLevel.EndZ + 4), PlayerController.e_State.IDLE);
		PartnerCalls("RPC_SetTrigger", (byte)1);  // Chubbs is there first
		Host.Frames(30);
		Assert.Equal(e_GameState.INGAME, Level.Game_State);
		Input.SetKey(KeyCode.W, true);
		RunUntil(() => Level.Game_State == e_GameState.FINISH);
		// Tempo reaching its end point finishes the level and reports trigger 0.
		Assert.True(Sent("RPC_SetTrigger", (byte)0));

		Text choices = LevelUI.instance.uiLevelComplete.txtMultiplay;
		LevelUI.instance.uiLevelComplete.GetComponentsInChildren<Button>().Single(b => b.name == "Next").Press();
		Assert.Equal("Tempo(you) wants to proceed to the next level.", choices.text);
		Assert.True(Sent("SetLevelCompleteChoice", false, 1));
		// The partner's matching choice completes the pair, which loads Level 2 here and sends
		// ProceedToLevel for the partner.
		PartnerCalls("SetLevelCompleteChoice", false, 1);
		Assert.Equal("Tempo(you) wants to proceed to the next level.\nChubbs wants to proceed to the next level.", choices.text);
		Assert.Equal("Level 2", Application.loadedLevelName);
		Assert.True(Sent("ProceedToLevel", "Level 2"));
	}

	[Fact]
	public void GameOver_PartnersDeathArrives_RetryWaitsForTheOtherThenReloadsForBoth()
	{
		PhotonNetwork.SimulateRPC(chubbs.GetComponent<PhotonView>(), "RPC_Die", 0);
		// The death arrives on Chubbs's own view, and 100 frames later the game-over image is
		// Chubbs's.
		Host.Frames(100);
		Assert.Equal(PlayerController.e_State.DIE, chubbs.PlayerState);
		Assert.Equal("Chubbs Die", LevelUI.instance.uiGameOver.image.texture.name);

		Text retry = LevelUI.instance.uiGameOver.txtMultiplayRetry;
		Level_Manager before = Level;
		Press(KeyCode.Space);
		Assert.Equal("Waiting on Chubbs...", retry.text);
		Assert.True(Sent("RequestReload", false));
		// Retrying alone only waits and sends the request; the level stays the same until the
		// partner asks too.
		Assert.Same(before, Level);
		PartnerCalls("RequestReload", false);
		Assert.Equal("Chubbs wants to retry!", retry.text);
		// Both sides asking sends ReloadLevel, and the next frame brings a fresh manager back in
		// play.
		Assert.True(Sent("ReloadLevel", 0, false));
		Host.Frames();
		Assert.NotSame(before, Level);
		Assert.Equal(e_GameState.INGAME, Level.Game_State);
	}

	[Theory]
	[InlineData(true, "Your Partner has Disconnected.")]
	[InlineData(false, "Disconnected from Server.")]
	public void PartnerLeftOrServerLost_ShowsWhy_EscapeGoesBackToLevelSelect(bool partnerLeaves, string text)
	{
		if (partnerLeaves) PhotonNetwork.SimulatePlayerLeave(partner);
		else PhotonNetwork.SimulateConnectionLoss();
		Host.Frames();
		Assert.Equal(e_GameState.Disconnected, Level.Game_State);
		Assert.Equal(text, LevelUI.instance.uiDisconnected.txtDisconnected.text);
		Press(KeyCode.Escape);
		// Escape on the disconnected screen goes back to Level Select within 90 frames.
		Host.Frames(90);
		Assert.Equal("Level Select", Application.loadedLevelName);
	}
}
