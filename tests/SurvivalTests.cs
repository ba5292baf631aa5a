/*
 * Tests survival mode: the endless track, its two lanes, the survival menu and InventorySystem's
 * texture lists. Scenery registers blank materials, textures, splash objects and music under the
 * resource paths the code loads, and adds a sky dome and water. SegmentPrefab builds an asset
 * segment with tiles, a coin factory and a tracker trigger. Lane builds player 2's SegmentManager
 * with eight inactive pooled segments and a popper. Runner makes a tagged box on a lane's layer
 * that the triggers treat as a goat. Scenery must run before SegmentPrefab or Lane, since both use
 * its static Coin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Survival ("Dash") mode: the endless track, the two-lane segments, the survival menu and the texture inventory.
public class SurvivalTests : EngineTest
{
	// A goat as the track's triggers see it: tagged "Character", on its lane's layer (8: player 1, 9: player 2).
	static GameObject Runner(Vector3 at, int layer = 8)
	{
		GameObject go = Box("Runner", at, Vector3.one, false);
		go.tag = "Character";
		go.layer = layer;
		// The Rigidbody lets trigger events fire when the box moves into a trigger collider.
		go.AddComponent<Rigidbody>();
		return go;
	}

	static GameObject Tile(string name, Base_Block.e_Block_Type type)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<PhotonView>();
		// Scale 6 matches the 6-unit cell size used by the tile and coin checks below.
		go.transform.localScale = Vector3.one * 6;
		go.AddComponent<Base_Block>().Block_Type = type;
		return go;
	}

	/// <summary>
	/// Coin is made anew on every Scenery call. Art is static and cleared at the start of each
	/// call, so a test sees only the assets its own call made.
	/// </summary>
	static GameObject Coin;
	static readonly Dictionary<string, UnityEngine.Object> Art = new Dictionary<string, UnityEngine.Object>();

	// The survival art (blank) under the paths AreaSettings loads, the sky dome and the water under the track.
	static Kill_Platform Scenery()
	{
		Art.Clear();
		Host.MakingAssets = true;
		Coin = new GameObject("Coin");
		Coin.AddComponent<PhotonView>();
		Coin.AddComponent<Coins>();
		// For every floor type: a material at .../<type>/<type> 1 and a splash object named
		// "Splash <type>".
		foreach (string f in Enum.GetNames(typeof(e_FloorType)))
		{
			Art["Art Assets/Environment/Bottom Floor/Textures/" + f + "/" + f + " 1"] = new Material(Shader.Find("Diffuse"));
			Art["Prefabs/Effects/Water Splash " + f] = new GameObject("Splash " + f);
		}
		foreach (string s in Enum.GetNames(typeof(e_SkyType)))
			Art["Art Assets/Environment/Skyboxes/Materials/" + s] = new Material(Shader.Find("Diffuse"));
		foreach (string b in Enum.GetNames(typeof(e_BlockMaterial)))
			Art["Art Assets/Environment/StartingPlatform/Starting Platform_" + b] = new Texture2D(1, 1);
		foreach (string m in new[] { "Braying in the Barn", "Chubbs Theme", "Tempos Intro", "Tempos Loop", "Do a Donut Roll!", "Trolls Tower", "Quick Step" })
			Art["Audio/BGM/" + m] = new AudioClip(m, 60);
		Host.MakingAssets = false;
		// The paths are registered only after every asset has been built.
		foreach (var a in Art) Resources.Register(a.Key, a.Value);
		Resources.Register("Prefabs/Collectables/Coin", Coin);
		// Tagged Skydome; the menu test finds it by that tag to check the sky material.
		new GameObject("Sky").AddComponent<MeshRenderer>().tag = "Skydome";
		return new GameObject("Water").AddComponent<Kill_Platform>();
	}

	// A level's AreaSettings with its floor, water surface and starting platform.
	static AreaSettings Area(AreaSettings a, bool music)
	{
		// The menu test sets music on and expects the barn track to play; segments pass false.
		a.applyMusic = music;
		a.floor = new GameObject("Floor");
		a.floor.transform.parent = a.transform;
		a.floor.AddComponent<MeshRenderer>();
		a.newWaterRenderers = new Renderer[] { new GameObject("Surface").AddComponent<MeshRenderer>() };
		a.startingPlatforms = new Renderer[] { new GameObject("Start").AddComponent<MeshRenderer>() };
		return a;
	}

	static GameObject SegmentPrefab()
	{
		Host.MakingAssets = true;
		GameObject seg = new GameObject("Segment");
		Area(seg.AddComponent<AreaSettings>(), false);
		AreaSegment area = seg.AddComponent<AreaSegment>();
		area.Cube_prefab = Tile("Cube", Base_Block.e_Block_Type.NORMAL);
		area.tJump_Prefab = Tile("Jump", Base_Block.e_Block_Type.JUMP_TRAP);
		area.tSlide_Prefab = Tile("Slide", Base_Block.e_Block_Type.SLIDE_TRAP);
		Set(seg.AddComponent<ItemFactory>(), "coin_Prefab", Coin);
		// The tracker sits halfway along a 120-unit segment, 24 wide to cover four 6-unit columns.
		// The generator test puts goats at z = 180 = 120 + 60 and 540 = 480 + 60 to hit the
		// trackers of segments 1 and 4.
		Box("Tracker", new Vector3(12, 0, 60), new Vector3(24, 10, 1), true, seg.transform).AddComponent<PlayerTrackerTrigger>();
		Host.MakingAssets = false;
		return seg;
	}

	[Fact]
	public void LevelGenerator_TrackerAddsNextSegmentAndDropsOldest()
	{
		Scenery();
		// Five segments, each 120 long, laid out from the start position.
		LevelGenerator gen = Make<LevelGenerator>("Generator", g => { g.prefab_ListOfSegments = SegmentPrefab(); g.numberOfSegments = 5; });
		gen.startPosition = gen.transform;
		Host.Frames();
		Assert.Equal(new[] { 0f, 120, 240, 360, 480 }, gen.segmentList.Select(s => s.transform.position.z));
		Assert.All(gen.segmentList, s => Assert.True(s.GetComponent<AreaSegment>().ListOfActiveTiles.Count >= 20));
		GameObject first = gen.segmentList[0], goat = Runner(new Vector3(12, 0, 180));
		Host.Frames(2);  // segment 1's tracker: one more segment, none dropped yet
		Assert.Equal(6, gen.segmentList.Count);
		goat.transform.position = new Vector3(12, 0, 540);
		Host.Frames(2);  // segment 4's tracker: the oldest goes
		Assert.False(first);
		// Indices 1 to 6 remain after index 0 is dropped, and the newest sits at 6 × 120 = 720.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, gen.segmentList.Select(s => s.GetComponent<AreaSettings>().segmentIndex));
		Assert.Equal(720, gen.segmentList[5].transform.position.z);
		// Segment 4's tracker is gone once it has fired.
		Assert.Null(gen.segmentList[3].GetComponentInChildren<PlayerTrackerTrigger>());
	}

	[Fact]
	public void AreaSegment_EveryRowHasATileAndTrapsHaveALandingTile_CoinsInEachColumnAndPool()
	{
		Scenery();
		GameObject prefab = SegmentPrefab();
		// Twenty segments, each at n × 120, are built in turn and checked against the same rules.
		for (int n = 0; n < 20; n++)
		{
			AreaSegment seg = ((GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(0, 0, n * 120), Quaternion.identity)).GetComponent<AreaSegment>();
			Host.Frames();
			// Gives the cell's Base_Block, or null for an empty cell.
			Func<int, int, Base_Block> at = (x, z) => seg.ListOfTiles[x, z] ? seg.ListOfTiles[x, z].GetComponent<Base_Block>() : null;
			for (int z = 0; z < 20; z++)
			{
				// Each of the 20 rows has at least one active tile among the 4 columns.
				Assert.Contains(Enumerable.Range(0, 4), x => seg.getTileIsActive(x, z) && at(x, z) != null);
				for (int x = 0; x < 4; x++)
					if (z < 18 && at(x, z) != null && at(x, z).Block_Type != Base_Block.e_Block_Type.NORMAL)
					{
						Assert.Equal(Base_Block.e_Block_Type.NORMAL, at(x, z + 1).Block_Type);
						Assert.True(at(x, z + 2) == null || at(x, z + 2).Block_Type == Base_Block.e_Block_Type.NORMAL);
					}
			}
			// ItemFactory: a run of coins in each column with a normal tile, starting on one, none over a hole
			Vector3 origin = seg.transform.position + new Vector3(0, 0, 3);
			for (int x = 0; x < 4; x++)
			{
				List<int> rows = seg.transform.Cast<Transform>().Where(t => t.name == "Coin(Clone)" && (int)((t.position.x - origin.x) / 6) == x).Select(t => (int)((t.position.z - origin.z) / 6)).ToList();
				// A column has coins exactly when it has at least one normal tile.
				Assert.Equal(Enumerable.Range(0, 20).Any(z => seg.isNormalTile(x, z)), rows.Count > 0);
				Assert.All(rows, z => Assert.True(seg.getTileIsActive(x, z) && at(x, z) != null));
				Assert.True(rows.Count == 0 || at(x, rows.Min()).Block_Type == Base_Block.e_Block_Type.NORMAL);
			}
		}
		// PoolManager: a pool of hidden normal tiles, handed out from its front; no trap tiles are pooled
		PoolManager pool = Make<PoolManager>("Pool", p => p.tile_Prefab = prefab.GetComponent<AreaSegment>().Cube_prefab);
		// The pool is expected to hold 200 inactive tiles.
		Assert.Equal(200, pool.tileList.Count(t => !t.activeSelf && t.GetComponent<Base_Block>()));
		Assert.Same(pool.tileList[0], PoolManager.Instance.getTiles(Base_Block.e_Block_Type.NORMAL));
		Assert.Null(pool.getTiles(Base_Block.e_Block_Type.JUMP_TRAP));
	}

	// Player 2's lane as the Dash scene holds it: its SegmentManager, eight pooled segments (Segment 1 first) of three
	// tiles 6 apart, the middle one stone (where traps go), and the popper that summons the next batch.
	static SegmentManager Lane()
	{
		// Both trap prefabs are registered under Prefabs/Blocks/Trap Blocks, each built as a
		// JUMP_TRAP tile named Jump or Slide.
		Host.MakingAssets = true;
		foreach (string trap in new[] { "Jump", "Slide" })
			Resources.Register("Prefabs/Blocks/Trap Blocks/" + trap, Tile(trap, Base_Block.e_Block_Type.JUMP_TRAP));
		Host.MakingAssets = false;
		return Make<SegmentManager>("Right", m =>
		{
			m.IsRightSide = true;
			m.SegmentsToRenderAtOnce = 3;
			m.DelayBeforeSegmentIsRemoved = 1;
			m.CoinPrefab = Coin;
			m.TrapPrefabs = new[] { "Jump", "Slide" };
			// Both rates start at 100; the Dash test expects the trap rate at 106 after one batch.
			m.CoinSpawnRate = m.TrapSpawnRate = 100;
			for (int i = 1; i <= 8; i++)
			{
				SegmentSubManager seg = Make<SegmentSubManager>("Segment " + i, s => { }, m.transform);
				// Segments start inactive, as pooled ones; the manager activates those it shows.
				seg.gameObject.SetActive(false);
				for (int t = 0; t < 3; t++)
				{
					GameObject tile = new GameObject("Tile");
					tile.transform.parent = seg.transform;
					tile.transform.localPosition = new Vector3(0, 0, 6 * t);
					Base_Block b = tile.AddComponent<Base_Block>();
					// Only the middle tile is stone; the Dash test expects the traps on stone
					// tiles.
					b.OriginalMaterial = t == 1 ? e_BlockMaterial.Stone : e_BlockMaterial.Wood;
					// Tile 0 is the first position and tile 2, 12 units in, the last; the test
					// expects shown segments 18 apart, three tiles of 6.
					if (t == 0) seg.FirstTilePosition = b.transform;
					seg.LastTilePosition = b.transform;
				}
				m.SegmentGameObjects.Add(seg.gameObject);
			}
			// The popper's box is wide enough that a goat in either lane crosses it.
			m.TheSummoner = Box("Summoner", Vector3.zero, new Vector3(60, 10, 1), true, m.transform);
			m.TheSummoner.AddComponent<SegmentPopper>().IsRightSide = true;
		});
	}

	[Fact]
	public void Dash_PopperIgnoresTheOtherLanesGoatThenSummonsNextBatchAndLeftSegmentsReturnToPool()
	{
		Scenery();
		// Photon runs offline with a room, and the random seed is fixed so coin and trap placement
		// repeats between runs.
		PhotonNetwork.offlineMode = true;
		PhotonNetwork.CreateRoom("offline");
		UnityEngine.Random.InitState(7);
		SegmentManager lane = Lane();
		GameObject first = lane.SegmentGameObjects[0];
		Host.Frames();
		// The active segments ordered by z, with the summoner left out.
		List<GameObject> shown = lane.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeSelf && g.name != "Summoner").OrderBy(g => g.transform.position.z).ToList();
		Assert.Equal(new[] { 0f, 18, 36 }, shown.Select(s => s.transform.position.z));
		// The summoner starts at the last shown segment, z = 36.
		Assert.Equal(36, lane.TheSummoner.transform.position.z);
		// The first segment is skipped; each later one is expected to carry two coins.
		Assert.All(shown.Skip(1), s => Assert.Equal(2, s.GetComponentsInChildren<Transform>().Count(t => t.name == "Coin(Clone)")));
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Base_Block>().Count(b => b.name == "Jump(Clone)"));  // on the stone tiles

		GameObject stray = Runner(new Vector3(0, 0, 36));  // player 1 crossing player 2's popper: ignored
		Host.Frames();
		Assert.Equal(36, lane.TheSummoner.transform.position.z);
		UnityEngine.Object.Destroy(stray);
		GameObject goat = Runner(new Vector3(0, 0, 0), 9);
		// The goat moves 2 units a frame from 0 to 70 and crosses the summoner at 36, which then
		// moves on to 90.
		for (int z = 0; z <= 70; z += 2) { goat.transform.position = new Vector3(0, 0, z); Host.Frames(); }
		Assert.Equal(90, lane.TheSummoner.transform.position.z);
		Assert.Equal(106, lane.TrapSpawnRate);  // rates rise with each batch
		Host.Frames(90);  // the segments the goat left go back to the pool, Segment 1 excepted
		Assert.True(first.activeSelf);
		Assert.False(shown[1].activeSelf || shown[2].activeSelf);
		Assert.Subset(new HashSet<GameObject>(lane.SegmentGameObjects), new HashSet<GameObject>(shown.Skip(1)));
	}

	[Theory, InlineData(false), InlineData(true)]
	public void Dash_GoatsRunningTogetherStayCalm_AGoatLeftIdleGetsAngry(bool startedInOnlineRoom)
	{
		if (startedInOnlineRoom) Online(true);  // the Dash is played offline, both goats on this client
		GameAssets.Register();
		new GameObject("Input").AddComponent<InputSetup>();
		LevelUI ui = new GameObject("UI").AddComponent<LevelUI>();
		ui.uiInGame = new GameObject("In Game").AddComponent<UI_InGame>();
		ui.uiInGame.enabled = false;
		ui.uiInGame.txtDeaths = new GameObject("Deaths").AddComponent<Text>();
		ui.uiInGame.uiLifes = new GameObject("Lifes").AddComponent<RectTransform>();
		// Survival mode, already in game, so input reaches both goats straight away.
		Level_Manager level = Make<Level_Manager>("Level", l => { l.IsSurvivalMode = true; l.Game_State = e_GameState.INGAME; });
		Make<CharacterFactory>("Factory", f =>
		{
			f.leftStartPosition = new GameObject("Left Start").transform;
			f.rightStartPosition = new GameObject("Right Start").transform;
			f.rightStartPosition.position = new Vector3(6, 0, 0);
			// Tempo becomes player 0 and Chubbs player 1 in GetPlayer order.
			f.characterList_prefab = new[] { "Tempo", "Chubbs" }.Select(c => Resources.Load<GameObject>("Prefabs/Characters/Goats/" + c)).ToArray();
		});
		Host.Frames();
		PlayerController tempo = level.GetPlayer(0), chubbs = level.GetPlayer(1);
		// W runs Tempo and P runs Chubbs, side by side.
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.P, true);
		Host.Frames(180);
		Assert.True(chubbs.transform.position.z > chubbs.angryDistance);  // side by side, further than angryDistance
		Assert.Equal(0, tempo.angryPoint.childCount + chubbs.angryPoint.childCount);
		Input.SetKey(KeyCode.P, false);  // Chubbs stops; Tempo turns aside and keeps moving
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.D, true);
		RunUntil(() => chubbs.angryPoint.childCount == 1);
		Assert.True(level.Timer > 3 + chubbs.angryIdleTime);  // idle since the run stopped at 3 s
		Assert.Equal(0, tempo.angryPoint.childCount);
		Assert.True(chubbs.angryPoint.GetChild(0).position.y > chubbs.collider.bounds.max.y);  // above its head
	}

	// A mouse-down on a menu button drawn at r in the menus' 1280x768 design space, which UI_Tools scales to the screen.
	static void Click(Rect r)
	{
		// The click lands at the rectangle's centre, scaled from 1280x768 to the screen; Rect(380,
		// 600, 60, 60) centres at (410, 630) before scaling.
		Event.Enqueue(new Event { type = EventType.MouseDown, mousePosition = new Vector2((r.x + r.width / 2) * Screen.width / 1280f, (r.y + r.height / 2) * Screen.height / 768f) });
		Host.Frames();
	}

	[Fact]
	public void SurvivalMenu_PicksUnlockedGoatsMusicAndOwnedThemes_SavingEachChoice()
	{
		GameAssets.Register();
		new GameObject("Input").AddComponent<InputSetup>();
		Kill_Platform water = Scenery();
		// Only the Floor theme with index 1, Lava, is recorded as bought.
		PlayerPrefsX.SetBool("theme_Floor_1_bought", true);  // Lava bought; the other themes and Donut not
		SurvivalSettings.SetFloorTexture("Sand");  // choices saved before
		SurvivalSettings.SetSkyTexture(e_SkyType.Night);
		SurvivalSettings.SetBlockType("Stone");
		AudioClip poke = new AudioClip("Chubbs Poke", 0.5f);
		Resources.Register("Audio/SFX/Player Audio/Chubbs/Chubbs Poke", poke);
		AreaSettings area = Make<AreaSettings>("Area", a => Area(a, true));
		SwitchObject[] goats = new SwitchObject[2];
		for (int i = 0; i < 2; i++)
			goats[i] = Make<SwitchObject>("Player " + (i + 1), s => { s.isPlayer1 = i == 0; s.startPosition = new Rect(200 + 600 * i, 600, 200, 60); s.buttonPadX = 10; s.buttonWidth = 60; });
		goats[0].otherSelection = goats[1];
		goats[1].otherSelection = goats[0];
		Make<SwitchMusic>("Music", m => { m.musicList = (e_Music[])Enum.GetValues(typeof(e_Music)); m.startPosition = new Rect(540, 700, 200, 60); m.buttonPadX = 10; m.buttonWidth = 60; });
		// One drop-down per theme type, 400 apart, each starting with empty option lists that the
		// menu fills.
		DropDownList[] lists = new[] { ThemeType.Floor, ThemeType.Block, ThemeType.Sky }.Select((t, i) => Make<DropDownList>(t + " List", d =>
			{ d.themeType = t; d.optionNames = new List<string>(); d.optionItemIndexes = new List<int>(); d.startPosition = new Rect(100 + 400 * i, 200, 250, 200); })).ToArray();
		SurvivalMenuControl menu = Make<SurvivalMenuControl>("Menu", m =>
		{
			Set(m, "switchA", goats[0]);
			Set(m, "switchB", goats[1]);
			Set(m, "areaSettings", area);
			Set(m, "btnEditA", new GameObject("Edit A", typeof(GUITexture)).AddComponent<Button2D>());
			Set(m, "btnEditB", new GameObject("Edit B", typeof(GUITexture)).AddComponent<Button2D>());
			m.blocks = new GameObject("Blocks");
			m.BestDistanceText = new GameObject("Best").AddComponent<Text>();
		});
		// The saved Sand floor, Night sky and Stone platform are applied at start.
		Assert.Same(Art["Art Assets/Environment/Bottom Floor/Textures/Sand/Sand 1"], area.floor.GetComponent<Renderer>().material);
		Assert.False(area.newWaterRenderers[0].enabled);  // sand: no water
		Assert.Same(Art["Art Assets/Environment/Skyboxes/Materials/Night"], GameObject.FindGameObjectWithTag("Skydome").renderer.material);
		// The expected fog colour for the saved Night sky.
		Assert.Equal(new Color(0.9098039f, 0.91764706f, 0.99215686f), RenderSettings.fogColor);
		Assert.Same(Art["Art Assets/Environment/StartingPlatform/Starting Platform_Stone"], area.startingPlatforms[0].material.mainTexture);
		Assert.False(menu.blocks.activeSelf);  // the wooden blocks are shown with wood only
		Assert.True(Played((AudioClip)Art["Audio/BGM/Braying in the Barn"]));
		Host.Frames();
		Assert.Equal(new[] { "Tempo", "Chubbs" }, UnityEngine.Object.FindObjectsOfType<PlayerController>().Select(p => p.name));
		Click(new Rect(380, 600, 60, 60));  // player 1's right arrow: with two goats unlocked, the players swap them
		Assert.Equal(new[] { 1, 0 }, new[] { SurvivalSettings.GetPlayerOne(), SurvivalSettings.GetPlayerTwo() });
		Poke chubbs = UnityEngine.Object.FindObjectsOfType<Poke>().Single(p => p.name == "Chubbs");
		Assert.Same(poke, chubbs.sfxPoke);
		chubbs.SendMessage("OnMouseDown");
		Assert.True(Played(poke));

		Click(new Rect(500, 700, 60, 60));  // the music's left arrow wraps to the last track
		Assert.Equal((int)e_Music.Quick_Step, SurvivalSettings.GetMusic());

		// Only the default themes and the bought Lava are offered.
		Assert.Equal(new[] { "Water", "Lava" }, lists[0].optionNames);
		Assert.Equal(new[] { "Wood" }, lists[1].optionNames);
		Assert.Equal(new[] { "Morning" }, lists[2].optionNames);
		Click(new Rect(375, 125, 100, 60));  // open the floor list, pick Lava
		// The list entry is picked by its control name.
		Event.Enqueue(new Event { type = EventType.MouseDown, controlName = "Lava" });
		Host.Frames();
		Assert.Equal(e_FloorType.Lava, SurvivalSettings.GetFloorType());
		Assert.Same(Art["Prefabs/Effects/Water Splash Lava"], water.WaterSplash);
		// The Lava floor gives the water surface its own colour.
		Assert.Equal(new Color(0.8235294f, 0.11764706f, 0f), area.newWaterRenderers[0].material.GetColor("_BaseColor"));
	}

	[Fact]
	public void InventorySystem_KeepsTextureListsWithDefaults()
	{
		// The first setup puts Wood in the block list before Stone is added.
		InventorySystem.setupSurvivalTextureList();
		InventorySystem.addBlockTexture("Stone");
		// A second add of Stone leaves a single entry.
		InventorySystem.addBlockTexture("Stone");
		InventorySystem.addSkyTexture("Night");
		InventorySystem.clearFloorTextureList();
		InventorySystem.setupSurvivalTextureList();  // the cleared list gets its default back, the others are kept
		Assert.Equal(new[] { "Wood", "Stone" }, InventorySystem.getBlockTextureList());
		Assert.Equal(new[] { "Water" }, InventorySystem.getFloorTextureList());
		Assert.Equal(new[] { "Night" }, InventorySystem.getSkyTextureList());
	}
}
