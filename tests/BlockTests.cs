/*
 * Builds level blocks by hand beside a real Tempo goat and checks what they do as the host steps
 * frames. The blocks are moving platforms with their routes, animations and network sync, switches
 * and the blocks they link, bounce and skid blocks, hazards that kill, and trap pop-ups. Level
 * first sets up the scene objects the goat needs. Block, Platform and Switch then add each piece
 * before it wakes, and each test drives the goat by setting its position and stepping frames. Near
 * accepts positions within 0.01 of each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;
using Activation = Block_Move.MoveActivationMode;
using MoveMode = Block_Move.PlatformMoveMode;

// The level's blocks: moving platforms, floor switches, bounce and skid blocks, traps and their pop-ups.
public class BlockTests : EngineTest
{
	/// <summary>
	/// A bare Text on its own object, enough for the HUD labels whose text the tests read.
	/// </summary>
	static Text Label(string name) { return new GameObject(name).AddComponent<Text>(); }

	// A story level as its scene holds it (input, level settings, camera, the HUD's in-game panel (disabled: its
	// tutorial parts are not built), the Level_Manager in game) and GameAssets' Tempo standing at `at`.
	static PlayerController Level(Vector3 at)
	{
		// This puts the prefabs into Resources, so the load of Tempo below finds one.
		GameAssets.Register();
		new GameObject("Input").AddComponent<InputSetup>();
		new GameObject("Settings").AddComponent<LevelSettingsBehaviour>().level = 1;
		MainCamera();
		LevelUI ui = new GameObject("UI").AddComponent<LevelUI>();
		ui.uiInGame = new GameObject("In Game").AddComponent<UI_InGame>();
		ui.uiInGame.enabled = false;
		ui.uiInGame.txtDeaths = Label("Deaths");
		ui.uiInGame.txtCoins = Label("Coins");
		ui.uiInGame.uiLifes = (RectTransform)Label("Lifes").transform;
		new GameObject("Level").AddComponent<Level_Manager>().Game_State = e_GameState.INGAME;
		// Resources.Load returns an Object, so the clone is cast to reach its PlayerController.
		GameObject goat = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Characters/Goats/Tempo"), at, Quaternion.identity);
		// One frame runs so the new objects are started before any test moves the goat.
		Host.Frames();
		return goat.GetComponent<PlayerController>();
	}

	static GameObject Child(Component parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// With a zero local position, every child starts where its parent stands.
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	// A block with its collider and PhotonView, set up before it wakes.
	static T Block<T>(Vector3 at, Vector3 size, Action<T> set = null) where T : Component
	{
		return Make<T>(typeof(T).Name, b =>
		{
			b.transform.position = at;
			// The box collider is the block's size around its position, for example (3, 1, 3) for
			// a platform, which reaches from y -0.5 to 0.5.
			b.gameObject.AddComponent<BoxCollider>().size = size;
			b.gameObject.AddComponent<PhotonView>();
			if (set != null) set(b);
		});
	}

	// A moving platform with its animated model and a route of two steps: its start and `end` away.
	static T Platform<T>(Vector3 at, Activation activation, MoveMode mode, Vector3 end, Action<T> set = null) where T : Block_Move
	{
		return Block<T>(at, new Vector3(3, 1, 3), b =>
		{
			// Every clip the platforms may play is added under its own name, so anim["Move"] and
			// the others can be read without a missing state.
			Animation anim = Child(b, "Model").AddComponent<Animation>();
			foreach (string clip in new[] { "Idle", "Move", "Stop", "MoveReverse", "StopReverse", "Dive", "Emerge", "Swim" })
				anim.AddClip(new AnimationClip(clip, 0.5f), clip);
			MoveStepsContainer route = Child(b, "Route").AddComponent<MoveStepsContainer>();
			Child(route, "Start").AddComponent<MoveStep>();
			// The Start step keeps the default movePos, and End is offset by `end`; the turtle's
			// start at (10, 0, 0) with end (0, 0, 4) finishes at (10, 0, 4).
			Child(route, "End").AddComponent<MoveStep>().movePos = end;
			b.moveActivation = activation;
			b.moveMode = mode;
			if (set != null) set(b);
		});
	}

	static Block_Switch Switch(Vector3 at, Block_Switch.PlatformSwitchMode mode, params ActivatableObject[] linked)
	{
		return Block<Block_Switch>(at, new Vector3(2, 0.2f, 2), s =>
		{
			s.objectsToActivate = linked;
			// The switch's mode and button are private, so Set writes them by reflection.
			Set(s, "switchMode", mode);
			Set(s, "switchTransform", Child(s, "Button").transform);
			// soundFx is an array of the private nested DelayedSfx type, so its element type is
			// looked up and an empty array of it is made, which gives the switch no sounds.
			Set(s, "soundFx", Array.CreateInstance(typeof(Block_Switch).GetNestedType("DelayedSfx", BindingFlags.NonPublic), 0));
		});
	}

	static void Near(Vector3 expected, Vector3 actual) { Assert.InRange(Vector3.Distance(expected, actual), 0, 0.01f); }

	[Fact]
	public void Balloon_GoatLandingOnIt_IsCarriedAlongTheRoute()
	{
		PlayerController goat = Level(new Vector3(0, 5, 0));
		// With ActivateOnCollide the balloon stays put until a goat touches it.
		Block_Balloon balloon = Platform<Block_Balloon>(Vector3.zero, Activation.ActivateOnCollide, MoveMode.OneTime, new Vector3(0, 0, 5));
		Host.Frames(30);
		Near(Vector3.zero, balloon.transform.position);  // waits for a goat
		// A 1-high box at y 0 has its top at 0.5, so at y 0.45 the goat overlaps it.
		goat.transform.position = new Vector3(0, 0.45f, 0);
		Host.Frames(120);
		Near(new Vector3(0, 0, 5), balloon.transform.position);
		// The goat keeps its 0.45 height above the balloon and ends up as its child, so it is
		// carried along the route.
		Near(new Vector3(0, 0.45f, 5), goat.transform.position);
		Assert.Same(balloon.transform, goat.transform.parent);
	}

	[Fact]
	public void Balloon_MovingSideways_PlaysItsOnRailMoveAndStop()
	{
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom("offline");
		Animation anim = Platform<Block_Balloon>(Vector3.zero, Activation.ActivateOnStart, MoveMode.OneTime, new Vector3(-5, 0, 0)).GetComponentInChildren<Animation>();
		Host.Frames(3);
		// The route runs toward -x, and that counts as plain Move, not MoveReverse.
		Assert.True(anim["Move"].time > 0 && anim["MoveReverse"].time == 0);
		RunUntil(() => anim["Stop"].time > 0 || anim["StopReverse"].time > 0);
		// The stop matches the move: Stop plays and StopReverse never does.
		Assert.Equal(0, anim["StopReverse"].time);
	}

	[Theory, InlineData(MoveMode.OneTime, false, false), InlineData(MoveMode.PingPong, true, false), InlineData(MoveMode.Repeat, true, true)]
	public void Platform_AtRouteEnd_StopsComesBackOrStartsOver(MoveMode mode, bool comesBack, bool jumpsBack)
	{
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom("offline");
		Block_Balloon balloon = Platform<Block_Balloon>(Vector3.zero, Activation.ActivateOnStart, mode, new Vector3(0, 0, 5));
		List<float> z = new List<float>();
		// One z sample is taken per frame over 150 frames.
		for (int i = 0; i < 150; i++) { Host.Frames(); z.Add(balloon.transform.position.z); }
		Assert.Equal(5, z.Max(), 2);
		Assert.Equal(comesBack, z.Last() < 4);
		// Each zipped pair gives how far z fell from one frame to the next. Only Repeat jumps
		// straight from the end back to the start, a fall near 5, while a PingPong return moves a
		// little each frame.
		Assert.Equal(jumpsBack, z.Zip(z.Skip(1), (a, b) => a - b).Max() > 1);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void Platform_Online_MasterSendsItsPositionAsItMoves_OtherClientFollowsWhatItReceives(bool master)
	{
		Online(master);
		Block_Balloon balloon = Platform<Block_Balloon>(Vector3.zero, Activation.ActivateOnStart, MoveMode.OneTime, new Vector3(0, 0, 5), b => b.lerpSpeed = 10);
		if (!master)
		{
			// The other client gets the master's position at z 3 instead of moving along its own
			// route.
			PhotonNetwork.SimulateSerialize(balloon.photonView, new Vector3(0, 0, 3), Quaternion.identity);
			Host.Frames(200);
			Near(new Vector3(0, 0, 3), balloon.transform.position);  // not its own route's end
			// A client that is not master sends nothing at all, neither state nor RPCs.
			Assert.Empty(PhotonNetwork.sent);
			return;
		}
		Host.Frames(200);
		// Messages with no rpc are the view's serialized state, whose first value is the position.
		float[] sent = PhotonNetwork.sent.Where(m => m.view == balloon.photonView && m.rpc == null).Select(m => ((Vector3)m.data[0]).z).ToArray();
		Assert.True(sent.Length > 3);
		// Every sent z is larger than the one before, so each message carries a step forward.
		Assert.True(sent.Zip(sent.Skip(1), (a, b) => b > a).All(x => x));
		Assert.Equal(5, sent.Last(), 2);
		Host.Frames(60);
		Assert.Equal(sent.Length, PhotonNetwork.sent.Count);  // stopped: nothing changes, nothing is sent
	}

	[Fact]
	public void Turtle_SwitchedOn_EmergesSwimsItsRouteAndDivesAtTheEnd()
	{
		PlayerController goat = Level(new Vector3(0, 5, 0));
		Block_Turtle turtle = Platform<Block_Turtle>(new Vector3(10, 0, 0), Activation.ActivateOnCollide, MoveMode.OneTime, new Vector3(0, 0, 4), t => t.diveWhenReachEnd = true);
		// The switch sits at the origin and links the turtle, which waits at x 10.
		Switch(Vector3.zero, Block_Switch.PlatformSwitchMode.ActivateOnce, turtle);
		GameObject model = turtle.GetComponentInChildren<Animation>().gameObject;
		Host.Frames(60);
		Assert.False(model.activeSelf || turtle.collider.enabled);  // submerged at start
		// The switch's 0.2-high box tops out at y 0.1, so at y 0.05 the goat stands in it.
		goat.transform.position = new Vector3(0, 0.05f, 0);
		Host.Frames(50);
		Assert.True(model.activeSelf && turtle.collider.enabled);
		// 50 frames after the switch, the turtle is out of the water and partway along its 4-unit
		// route.
		Assert.InRange(turtle.transform.position.z, 0.1f, 3.9f);
		Host.Frames(120);
		Near(new Vector3(10, 0, 4), turtle.transform.position);
		// At the end of its route it dives again: the model is hidden and the collider is off.
		Assert.False(model.activeSelf || turtle.collider.enabled);
	}

	[Theory, InlineData(Block_Switch.PlatformSwitchMode.ActivateOnce, true), InlineData(Block_Switch.PlatformSwitchMode.ActivateOnStay, false)]
	public void Switch_SteppedOn_ActivatesLinkedBlock_OnStayReleasesItWhenLeft(Block_Switch.PlatformSwitchMode mode, bool staysWhenLeft)
	{
		PlayerController goat = Level(new Vector3(0, 5, 0));
		Block_Activatable bridge = Block<Block_Activatable>(new Vector3(5, 0, 0), Vector3.one, b => b.gameObject.AddComponent<MeshRenderer>());
		Switch(Vector3.zero, mode, bridge);
		// Before the switch is touched, the linked block is both hidden and not solid.
		Assert.False(bridge.renderer.enabled || bridge.collider.enabled);
		goat.transform.position = new Vector3(0, 0.05f, 0);
		Host.Frames();
		Assert.True(bridge.renderer.enabled && bridge.collider.enabled);
		goat.transform.position = new Vector3(0, 5, 0);
		Host.Frames();
		// ActivateOnce leaves the bridge up after the goat leaves; ActivateOnStay takes it away
		// again.
		Assert.Equal(staysWhenLeft, bridge.renderer.enabled && bridge.collider.enabled);
	}

	[Fact]
	public void Boing_ThrowsLandingGoatForwardAndUp_SkidBlockMakesItSkid()
	{
		PlayerController goat = Level(new Vector3(0, 5, 0));
		Block_Boing boing = Block<Block_Boing>(Vector3.zero, new Vector3(2, 1, 2), b => Child(b, "Model").AddComponent<Animation>().AddClip(new AnimationClip("Boing", 0.5f), "Boing"));
		Block<Block_Skid>(new Vector3(10, 0, 0), new Vector3(2, 1, 2), s => s.skidSpeed = 30);
		goat.transform.position = new Vector3(0, 0.45f, 0);
		Host.Frames();
		// Landing on the boing block sets the goat's velocity to (0, 50, 20) in one frame.
		Assert.Equal(new Vector3(0, 50, 20), goat.rigidbody.velocity);
		Assert.True(boing.GetComponentInChildren<Animation>().isPlaying);
		// The velocity is cleared so that only the skid block's push is measured.
		goat.rigidbody.velocity = Vector3.zero;
		goat.transform.position = new Vector3(10, 0.45f, 0);
		Host.Frames(3);
		Assert.Equal(PlayerController.e_State.SKIDDING, goat.PlayerState);
		// Three frames of 1/60 s at 30 a second add up to 1.5.
		Assert.Equal(1.5f, goat.rigidbody.velocity.z, 3);  // 30 a second while on it
	}

	[Theory, InlineData("Spikes", false, true), InlineData("Slide", false, true), InlineData("Slide", true, false), InlineData("Water", false, true)]
	public void Hazard_KillsGoatThatRunsIn_CountingTheDeath(string hazard, bool slides, bool dies)
	{
		PlayerController goat = Level(new Vector3(0, -0.05f, -5));
		// The floor's top is at y 0, so a goat at y -0.05 stands on it.
		Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), false).tag = "Floor";
		GameObject h = Box(hazard, new Vector3(0, 1.5f, 0), new Vector3(4, 1, 1), true);
		if (hazard == "Spikes") h.AddComponent<tBlock_JumpOver>().JumpBlockType = tBlock_JumpOver.e_JumpBlockType.SPIKES;
		if (hazard == "Slide") h.AddComponent<tBlock_SlideUnder>();
		// The splash is made while Host.MakingAssets is set, and at the end only its clone,
		// Splash(Clone), is looked for.
		Host.MakingAssets = true;
		if (hazard == "Water") h.AddComponent<Kill_Platform>().WaterSplash = new GameObject("Splash");
		Host.MakingAssets = false;
		Host.Frames(2);  // on the ground
		// Shift is held for a single frame, enough to start a slide in the Slide case where the
		// goat survives.
		Input.SetKey(KeyCode.LeftShift, slides);
		Host.Frames();
		Input.SetKey(KeyCode.LeftShift, false);
		goat.transform.position = new Vector3(0, -0.05f, 0);
		Host.Frames(2);
		Assert.Equal(dies, goat.CheckPlayerState(PlayerController.e_State.DIE));
		// A death ends the game, shows 1 in the HUD's deaths label and adds 1 to Statistics'
		// total.
		Assert.Equal(dies ? e_GameState.GAMEOVER : e_GameState.INGAME, Level_Manager.Instance.Game_State);
		Assert.Equal(dies ? "1" : "0", LevelUI.instance.uiInGame.txtDeaths.text);
		Assert.Equal(dies ? 1 : 0, Statistics.GetTotalDeaths());
		Assert.Equal(hazard == "Water", GameObject.Find("Splash(Clone)") != null);
	}

	/// <summary>
	/// The static _lastTrigger map is cleared first, so a pop-up time kept from an earlier test
	/// cannot hold this one back.
	/// </summary>
	[Fact]
	public void TrapPopUp_ShowsOncePerDelay_AndCountsJumpedTraps()
	{
		((IDictionary)typeof(CreatePopUpOnTrigger).GetField("_lastTrigger", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		PlayerController goat = Level(new Vector3(0, 0, -5));
		Host.MakingAssets = true;
		GameObject popUp = new GameObject("Jump!");
		Host.MakingAssets = false;
		Base_Block trap = new GameObject("Trap").AddComponent<Base_Block>();
		trap.Block_Type = Base_Block.e_Block_Type.JUMP_TRAP;
		// The trigger zone is a child of the JUMP_TRAP block, and the goat is moved into it and
		// back out on each pass.
		CreatePopUpOnTrigger zone = Box("Zone", Vector3.zero, new Vector3(4, 1, 1), true, trap.transform).AddComponent<CreatePopUpOnTrigger>();
		zone.popUp_Prefab = popUp;
		zone.delay = 1;
		for (int pass = 0; pass < 3; pass++)
		{
			if (pass != 1) Host.Frames(70);  // the delay since the last pop-up (or since the start) is over
			goat.transform.position = Vector3.zero;
			Host.Frames();
			goat.transform.position = new Vector3(0, 0, -5);
			Host.Frames();
			// Pass 0 shows one pop-up. Pass 1 comes within the one-second delay, so it adds
			// neither a pop-up nor a counted trap. Pass 2 comes 70 frames later, so both reach 2.
			Assert.Equal(pass == 2 ? 2 : 1, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Jump!(Clone)"));
			Assert.Equal(pass == 2 ? 2 : 1, Statistics.GetTrapsJumped());
		}
	}
}
