/*
 * Builds a playable level entirely in code. Build creates the manager object first, then the UI
 * tree through BuildUI, then per goat a spawn and an end point, a camera with its follow target,
 * the floor run, the coins and the end trigger. Place and Block make root objects at a world
 * position. Child hangs an object under a parent and sets whether it is active before its
 * component is added. Each component is wired by assigning its public fields directly, as a scene
 * would hold them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What the scene file of "Level 1" holds, built in code: the level's managers, its panels, the goats' spawn and end
// points, the camera, and a straight run of floor blocks with coins and the end trigger.
public static class FirstLevel
{
	/// <summary>
	/// The end trigger is centred on this z. The end points stand 4 further on, at z = 34, so a
	/// goat meets the trigger before reaching its end point. Both lie on the floor, which covers z
	/// from 0 to 42.
	/// </summary>
	public const float EndZ = 30;

	/// <summary>
	/// Single-goat form: Tempo gets playerNo 0 and the spawn at x = 0.
	/// </summary>
	public static void Build() { Build(e_Character.Tempo); }

	// The goats in playerNo order (Tempo's keys, then Chubbs's), each with its spawn and end point, side by side.
	public static void Build(params e_Character[] goats)
	{
		// Level_Manager first: its Awake makes the offline room that the spawn point's PhotonNetwork.Instantiate needs.
		GameObject manager = new GameObject("Level Manager");
		manager.AddComponent<PhotonView>();
		Level_Manager level = manager.AddComponent<Level_Manager>();
		level.Game_State = e_GameState.INGAME; // as the scene holds it: nothing in the code leaves START
		level.sfx_Retry = new[] { new AudioClip("Retry 1", 1), new AudioClip("Retry 2", 1) };
		manager.AddComponent<InputSetup>();
		LevelSettingsBehaviour settings = manager.AddComponent<LevelSettingsBehaviour>();
		settings.level = 1;
		settings.difficulty = LevelDifficulty.Hard; // level 1 has no Easy version
		BuildUI();

		// Goat i stands at x = 2i, so with two goats Tempo is at x = 0 and Chubbs at x = 2, on the
		// 6-wide floor spanning x from -3 to 3.
		for (int i = 0; i < goats.Length; i++)
		{
			CharacterSpawnPoint spawn = Place<CharacterSpawnPoint>("Spawn " + goats[i], new Vector3(2 * i, 0, 0));
			spawn.playerNo = i;
			spawn.characterToSpawn = goats[i];
			// The end point's playerNo matches the spawn's, pairing each goat's start and finish.
			Place<CharacterEndPoint>("End Point " + i, new Vector3(2 * i, 0, EndZ + 4)).playerNo = i;
		}
		// Unity's Camera.main finds the camera by the "MainCamera" tag.
		Place<Camera>("Main Camera", Vector3.zero).tag = "MainCamera";
		CameraController follow = Place<CameraController>("Camera Target", Vector3.zero);
		// Target is the controller's own object at the origin, not a goat.
		follow.Target = follow.transform;
		follow.Height = 8;
		follow.ZDistanceFromObject = 10;

		// z takes 3, 9, 15, 21, 27, 33 and 39, giving seven 6-deep blocks that abut and cover z
		// from 0 to 42. Each block's centre is at y = -0.5 and its height is 1, so the walking
		// surface is at y = 0.
		for (float z = 3; z < 42; z += 6) Block("Floor", new Vector3(0, -0.5f, z), new Vector3(6, 1, 6)).tag = "Floor";
		// All three coins lie before the end trigger at z = 30, 1 above the floor surface.
		foreach (float z in new float[] { 8, 14, 20 })
		{
			Coins coin = Place<Coins>("Coin", new Vector3(0, 1, z));
			coin.sfx_CoinCollected = new AudioClip("Coin", 0.5f);
			// As a trigger, the sphere reports a goat passing through without physically blocking
			// it.
			coin.gameObject.AddComponent<SphereCollider>().isTrigger = true;
			coin.gameObject.AddComponent<PhotonView>();
		}
		// The end trigger finds the end points itself.
		Block("End Trigger", new Vector3(0, 1, EndZ), new Vector3(6, 4, 1)).AddComponent<EndLevelTrigger>().collider.isTrigger = true;
	}

	/// <summary>
	/// Each panel is stored on its LevelUI field. Only the HUD starts active; every other panel,
	/// and both tutorials inside the HUD, start hidden.
	/// </summary>
	static void BuildUI()
	{
		LevelUI ui = new GameObject("Level UI").AddComponent<LevelUI>();
		ui.gameObject.AddComponent<Canvas>();
		ui.alternateMouseController = ui.gameObject.AddComponent<AlternateMouseControl>();
		// Disabled straight after being added, so its Update does not steer the pointer during
		// play.
		ui.alternateMouseController.enabled = false;

		// Counter returns the label and hands back its background's RectTransform through the out
		// field.
		UI_InGame hud = ui.uiInGame = Child<UI_InGame>(ui, "HUD");
		hud.txtCoins = Counter(hud, "Coins", out hud.uiCoins);
		hud.txtDeaths = Counter(hud, "Deaths", out hud.uiDeaths);
		hud.txtLifes = Counter(hud, "Lifes", out hud.uiLifes);
		hud.txtDistance = Counter(hud, "Distance", out hud.uiDistance);
		// Both goats' tutorials are built whichever goats Build was given.
		hud.uiTutorialA = Tutorial(hud, "Tempo");
		hud.uiTutorialB = Tutorial(hud, "Chubbs");
		hud.btnHideControls = Label(hud, "Hide Controls");

		UI_Dialogue dialogue = ui.uiDialogue = Child<UI_Dialogue>(ui, "Dialogue", false);
		dialogue.imageDialogue = Child<RawImage>(dialogue, "Image");
		dialogue.txtDialogue = Label(dialogue, "Text");

		UI_LevelCompleted complete = ui.uiLevelComplete = Child<UI_LevelCompleted>(ui, "Level Completed", false);
		complete.imageBoard = Child<RawImage>(complete, "Board");
		// Stars hangs under Board, not directly under the panel.
		complete.image = Child<RawImage>(complete.imageBoard, "Stars");
		complete.imageComment = Child<RawImage>(complete, "Comment");
		complete.imageStickers = new[] { Child<RawImage>(complete, "Sticker 1", false), Child<RawImage>(complete, "Sticker 2", false) };
		complete.txtTimeTaken = Label(complete, "Time");
		complete.txtGoldCollected = Label(complete, "Gold");
		complete.txtMultiplay = Label(complete, "Multiplay");
		// Ordered from no stars to three, with comments likewise ordered from Slow to Amazing.
		complete.textureStars = new[] { Art("0 Stars"), Art("1 Star"), Art("2 Stars"), Art("3 Stars") };
		complete.CommentTextureList = new[] { Comments("Slow"), Comments("Good"), Comments("Great"), Comments("Amazing") };
		Button(complete, "Next", complete.NextStage);
		Button(complete, "Replay", complete.Replay);
		Button(complete, "Map", complete.BackToMap);

		UI_Instructions help = ui.uiInstructions = Child<UI_Instructions>(ui, "Instructions", false);
		help.image = Child<RawImage>(help, "Page");
		help.textureList = new[] { Art("Tempo Controls"), Art("Chubbs Controls") };
		help.txUp = Label(help, "Up"); help.txDown = Label(help, "Down"); help.txLeft = Label(help, "Left");
		help.txRight = Label(help, "Right"); help.txJump = Label(help, "Jump"); help.txSlide = Label(help, "Slide");
		// The arrows sit at x = 0.1 and x = 0.9, both at height 0.5, near the panel's left and
		// right edges.
		Arrow(help, InfoPanel2D_Button.e_InfoButtonType.LEFT, 0.1f);
		Arrow(help, InfoPanel2D_Button.e_InfoButtonType.RIGHT, 0.9f);
		Button(help, "Close", help.Close);

		UI_PauseScreen pause = ui.uiPause = Child<UI_PauseScreen>(ui, "Pause", false);
		Button(pause, "Resume", pause.Resume);
		Button(pause, "Restart", pause.Restart);
		Button(pause, "How To Play", pause.HowToPlay);
		Button(pause, "Level Select", pause.ReturnToLevelSelect);

		UI_GameOver over = ui.uiGameOver = Child<UI_GameOver>(ui, "Game Over", false);
		over.image = Child<RawImage>(over, "Image");
		over.TempoDie = Art("Tempo Die"); over.ChubbsDie = Art("Chubbs Die"); over.DonutDie = Art("Donut Die"); over.DeadEnd = Art("Dead End");
		over.txtMultiplayRetry = Label(over, "Retry");

		ui.uiDisconnected = Child<UI_Disconnected>(ui, "Disconnected", false);
		ui.uiDisconnected.txtDisconnected = Label(ui.uiDisconnected, "Text");
	}

	// A hidden object is made inactive before its scripts are added, as a scene's: they wake when it is first shown.
	static T Child<T>(Component parent, string name, bool shown = true) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(shown);
		return go.AddComponent<T>();
	}

	static Text Label(Component parent, string name) { return Child<Text>(parent, name); }

	/// <summary>
	/// A background Image named after the counter carries a "Count" label.
	/// </summary>
	static Text Counter(Component hud, string name, out RectTransform group)
	{
		group = Child<Image>(hud, name).rectTransform;
		return Label(group, "Count");
	}

	/// <summary>
	/// Key i names move i of the tutorial's six moves: Up, Down, Left, Right, Jump, Slide.
	/// </summary>
	static UI_InGame_Tutorial Tutorial(Component hud, string goat)
	{
		UI_InGame_Tutorial tutorial = Child<UI_InGame_Tutorial>(hud, goat + " Controls", false);
		tutorial.character = goat;
		tutorial.txtKeys = new Text[6];
		for (int i = 0; i < 6; i++) tutorial.txtKeys[i] = Label(tutorial, "Key " + i);
		return tutorial;
	}

	/// <summary>
	/// Each comment set holds a single 64x16 texture named after it.
	/// </summary>
	static TextureArray Comments(string name) { return new TextureArray { texture2D = new[] { new Texture2D(64, 16) { name = name } } }; }

	static Texture2D Art(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>
	/// The listener calls the panel method given, so the button needs no scene wiring.
	/// </summary>
	static void Button(Component panel, string name, UnityAction action) { Child<Button>(panel, name).onClick.AddListener(action); }

	static void Arrow(UI_Instructions panel, InfoPanel2D_Button.e_InfoButtonType type, float x)
	{
		GUITexture arrow = Child<GUITexture>(panel, type + " Arrow");
		arrow.transform.position = new Vector3(x, 0.5f, 0);
		arrow.transform.localScale = new Vector3(0.05f, 0.1f, 1);
		InfoPanel2D_Button button = arrow.gameObject.AddComponent<InfoPanel2D_Button>();
		button.ButtonType = type;
		button.MainPanel = panel;
	}

	static T Place<T>(string name, Vector3 position) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A BoxCollider's default size is 1, so scaling the object makes the collider's extent equal
	/// to size. The collider stays solid unless the caller sets it as a trigger.
	/// </summary>
	static GameObject Block(string name, Vector3 position, Vector3 size)
	{
		BoxCollider box = Place<BoxCollider>(name, position);
		box.transform.localScale = size;
		return box.gameObject;
	}
}
