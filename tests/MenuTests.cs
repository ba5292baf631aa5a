/*
 * Tests the main menu scenes with no scene files. Static helpers build the GameObjects and the
 * serialized fields a scene would set, and they leave roots inactive until wiring is done. Input
 * is faked through Input, Event and the Fixture helpers brought in by using static, and
 * Host.Frames advances the engine. Assertions read shown textures, scales, label text and the
 * loaded level name. PointAt, Select and RunLoad package the pointer, stepping and load-wait
 * patterns that the sections on 3D buttons, navigation, how-to-play, level select, options,
 * console and loading screen share.
 */
using System.Linq;
using System.Reflection;
using Brivetia.Managers;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 10: the main menu, its navigation and how-to-play carousel, level select, options, the console and the loading screen.
public class MenuTests : EngineTest
{
	// ---- what the menu scenes hold (serialized fields a scene would set) ----

	static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		// An object created inactive stays inactive after parenting, so components added to it
		// wait for SetActive(true) before waking.
		GameObject go = new GameObject(name);
		if (!active) go.SetActive(false);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static T UI<T>(string name, Transform parent) where T : Component { return Go(name, parent).AddComponent<T>(); }
	static AudioClip Clip(string name) { return new AudioClip(name, 1f); }
	/// <summary>
	/// Tests tell which texture a 3D button shows by reading its renderer's material.
	/// </summary>
	static Texture Shown(Component c) { return c.renderer.material.mainTexture; }

	// A clickable 3D menu object: collider and renderer, in front of the main camera.
	static T Clickable<T>(string name, Vector3 at, Transform parent = null) where T : Component
	{
		GameObject go = Go(name, parent);
		go.transform.position = at;
		// The collider gives the pointer something to hit, and the renderer carries the material
		// that Shown reads.
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Projects the object's world position to screen pixels and runs a frame, so hover handling
	/// sees the pointer over it.
	/// </summary>
	static void PointAt(Component c) { Input.mousePosition = Camera.main.WorldToScreenPoint(c.transform.position); Host.Frames(); }

	// The vertical axis pushed for a frame (a menu selection step), then let go.
	static void Select(int vertical) { Input.SetAxis("Vertical", vertical); Host.Frames(); Input.SetAxis("Vertical", 0); }

	static void RunLoad(string level)
	{
		// Waits until no load is running and the target level is the loaded one, then requires the
		// load screen to have nothing left to do.
		RunUntil(() => !LoadScreen.IsLoading && Application.loadedLevelName == level);
		Assert.False(LoadScreen.IsBusy);
	}

	// The options panel: GlobalOptions under its animated parent, its pages' widgets wired as the scene wires them.
	static GlobalOptions Options()
	{
		GameObject root = Go("Options Panel");
		root.AddComponent<Animation>().AddClip(new AnimationClip("ConfigMenuAnimation", 1f), "ConfigMenuAnimation");
		GameObject go = Go("Options", root.transform, false);
		GlobalOptions o = go.AddComponent<GlobalOptions>();
		// The text, title and button templates are made under MakingAssets; the options build
		// their rows from them, and Listed later finds those rows by name.
		Host.MakingAssets = true;
		o.TitleLabelsPrefab = new GameObject("Titles");
		o.TextPrefab = new GameObject("Text");
		o.TextPrefab.AddComponent<Text>();
		o.TextPrefab.AddComponent<Outline>();
		o.ButtonPrefab = new GameObject("Button");
		o.ButtonPrefab.AddComponent<Image>();
		o.ButtonPrefab.AddComponent<Button>();
		new GameObject("Text").AddComponent<Text>().transform.SetParent(o.ButtonPrefab.transform, false);
		Host.MakingAssets = false;
		o.ScrollPanel = Go("Scroll Panel", go.transform);
		o.ControlsTab = Go("Controls", go.transform); o.GameTab = Go("Game", go.transform);
		o.AudioTab = Go("Audio", go.transform); o.VideoTab = Go("Video", go.transform);
		// Six toggles wired as the scene wires them, so setting isOn in a test calls the matching
		// GlobalOptions handler directly.
		Toggle[] t = Enumerable.Range(0, 6).Select(i => UI<Toggle>("Toggle " + i, go.transform)).ToArray();
		(o.BgmToggle = t[0]).onValueChanged.AddListener(o.SetBGMEnabled);
		(o.SfxToggle = t[1]).onValueChanged.AddListener(o.SetSFXEnabled);
		(o.WindowedToggle = t[2]).onValueChanged.AddListener(o.SetWindowedMode);
		(o.SilhouetteToggle = t[3]).onValueChanged.AddListener(o.SetSilhouetteEnabled);
		(o.LifeSaverToggle = t[4]).onValueChanged.AddListener(o.SetLifeSaverEnabled);
		(o.SpeechBubbleToggle = t[5]).onValueChanged.AddListener(o.SetSpeechBubblesEnabled);
		(o.MasterVolume = UI<Slider>("Master", go.transform)).onValueChanged.AddListener(v => o.SetMasterVolume());
		(o.BgmSlider = UI<Slider>("BGM", go.transform)).onValueChanged.AddListener(v => o.SetBGMVolume());
		(o.SfxSlider = UI<Slider>("SFX", go.transform)).onValueChanged.AddListener(v => o.SetSFXVolume());
		DropDownMenu dd = o.ddResolutions = UI<DropDownMenu>("Resolutions", go.transform);
		dd.label = UI<Text>("Label", dd.transform);
		// An inactive row template with a Button and a child Text; the options test finds the
		// generated rows by that text.
		GameObject row = Go("Row", dd.transform, false);
		row.AddComponent<Image>();
		dd.optionTemplate = row.AddComponent<Button>();
		UI<Text>("Text", row.transform);
		go.SetActive(true);
		return o;
	}

	/// <summary>
	/// Searches the generated rows under ScrollPanel by object name and takes the last match when
	/// several share it.
	/// </summary>
	static T Listed<T>(GlobalOptions o, string name) where T : Component { return o.ScrollPanel.GetComponentsInChildren<T>().Last(b => b.name == name); }

	// The how-to-play plane with its six key labels and its left, right and quit buttons.
	static UI_MainMenuInformation HowToPlay()
	{
		GameObject go = Go("Information", null, false);
		UI_MainMenuInformation info = go.AddComponent<UI_MainMenuInformation>();
		(info.InformationPanel = Go("Plane", go.transform)).AddComponent<MeshRenderer>();
		Text[] tx = Enumerable.Range(0, 6).Select(i => UI<Text>("Key " + i, go.transform)).ToArray();
		// Label order matches the key test: index 0 is up, 1 down, 3 right.
		info.txUp = tx[0]; info.txDown = tx[1]; info.txLeft = tx[2]; info.txRight = tx[3]; info.txJump = tx[4]; info.txSlide = tx[5];
		// The left and right buttons sit 2 units either side of centre at y -2; the quit button is
		// made but not kept.
		info.LeftButton = PanelButton(info, InfoPanel_Button.e_PanelButtonType.LEFT_BUTTON, -2);
		info.RightButton = PanelButton(info, InfoPanel_Button.e_PanelButtonType.RIGHT_BUTTON, 2);
		PanelButton(info, InfoPanel_Button.e_PanelButtonType.QUIT, 0);
		go.SetActive(true);
		return info;
	}

	static GameObject PanelButton(UI_MainMenuInformation info, InfoPanel_Button.e_PanelButtonType type, float x)
	{
		// The button's object is named after its enum value.
		InfoPanel_Button b = Clickable<InfoPanel_Button>(type.ToString(), new Vector3(x, -2, 0), info.transform);
		b.PanelButtonType = type;
		b.InformationPanel = info;
		return b.gameObject;
	}

	static MenuButtonController Navigation(params GameObject[] items)
	{
		GameObject go = Go("Menu Controller", null, false);
		MenuButtonController nav = go.AddComponent<MenuButtonController>();
		nav.AltMouseControlScript = go.AddComponent<AlternateMouseControl>();
		// One menu whose items keep the order given, so the first argument is item 0 and the last
		// is the final item.
		nav.Menus = new[] { new MenuButtonController.SelectableMenus {
			MenuItems = items.Select(i => new MenuButtonController.SelectableMenus.SelectableLocations { MenuGameObject = i }).ToArray() } };
		go.SetActive(true);
		return nav;
	}

	// ---- 1. main-menu 3D buttons ----

	[Fact]
	public void MainMenuButtons_HoverGrowsAndGlows_ClickPlaysSoundAndLoadsLevel()
	{
		GameAssets.Register();
		MainCamera(-10);
		GameObject panel = Go("Level Map");
		// Back lies inside the Level Map panel, so its click is expected to hide that panel.
		Back_Button back = Clickable<Back_Button>("Back", new Vector3(3, 0, 0), panel.transform);
		back.Clicked = Tex();
		Button3D story = Clickable<Button3D>("Story", Vector3.zero);
		story.Normal = Tex(); story.Hover = Tex(); story.Clicked = Tex();
		// With a base scale of 1, hovering grows the button to 1 + 0.2 = 1.2.
		story.newScaleSize = 0.2f;
		story.sfx_Hover = Clip("hover"); story.sfx_Clicked = Clip("click");
		story.LoadToLevel = "Level 1";

		PointAt(back);
		Click();
		Assert.False(panel.activeSelf);
		Assert.Same(back.Clicked, Shown(back));

		PointAt(story);
		Assert.Equal(1.2f, story.transform.localScale.x, 3);
		Assert.Same(story.Hover, Shown(story));
		Assert.True(Played(story.sfx_Hover));
		Click();
		Assert.Same(story.Clicked, Shown(story));
		Assert.True(Played(story.sfx_Clicked));
		RunLoad("Level 1");
	}

	// ---- 2. keyboard and gamepad navigation ----

	[Fact]
	public void MenuNavigation_AxesSelectAndContinueClicks_ElsePlayer2MovesAndClicksPointer()
	{
		MainCamera(-10);
		GlobalOptions options = Options();
		HowToPlay();
		Button3D_Plane optionsButton = Clickable<Button3D_Plane>("Options", new Vector3(0, 1, 0));
		Quit_Button quit = Clickable<Quit_Button>("btnQuit", new Vector3(0, -1, 0));
		MenuButtonController nav = Navigation(optionsButton.gameObject, quit.gameObject);
		// The second controller removes itself on arrival, so after Reinit the first one is still
		// the Instance.
		new GameObject("Second Controller").AddComponent<MenuButtonController>();	// goes at once; the first stays, and Reinit keeps it
		nav.Reinit();
		Host.Frames();
		Assert.True(nav != null && MenuButtonController.Instance == nav);

		// nothing selected: the second player's stick (Chubbs Left, L) moves the pointer 20 px, Continue (Space) clicks it
		Vector3 target = Camera.main.WorldToScreenPoint(optionsButton.transform.position);
		// The pointer starts 20 px right of the options button, and one press of L brings it back
		// onto the button's x.
		Input.mousePosition = target + new Vector3(20, 0, 0);
		Press(KeyCode.L);
		Assert.Equal(target.x, Input.mousePosition.x, 0);
		Press(KeyCode.Space);
		Host.Frames();
		Assert.True(options.Visible);
		Press(KeyCode.Escape);
		Assert.False(options.Visible);

		// the axes move the selection (up from none: the last item), Continue clicks it
		Input.mousePosition = Vector3.zero;
		Select(1);
		Press(KeyCode.Space);
		Assert.True(Host.Quit);
	}

	// ---- 3. how-to-play carousel, menu flashes, 2D button ----

	[Fact]
	public void HowToPlay_AboutOpensCarousel_PagesShowBoundKeys_EscapeCloses()
	{
		MainCamera(-10);
		Options();
		UI_MainMenuInformation info = HowToPlay();
		AboutButton about = Go("HowToPlay").AddComponent<AboutButton>();
		about.PlaneInformation = info.gameObject;
		about.TextureList = new[] { Tex(), Tex(), Tex() };
		Host.Frames();

		// Opening starts on page 0, whose up label shows W.
		about.ClickMouse();
		Assert.True(info.gameObject.activeSelf);
		Assert.Same(about.TextureList[0], Shown(info.InformationPanel.transform));
		Assert.Equal("W", info.txUp.text);
		PointAt(info.RightButton.transform);
		Click();
		Assert.Same(about.TextureList[1], Shown(info.InformationPanel.transform));
		Assert.Equal(";", info.txDown.text);
		Assert.Equal("'", info.txRight.text);
		// Left from page 1 goes to 0, and left again wraps to the last page, 2, whose up label is
		// empty.
		PointAt(info.LeftButton.transform);
		Click();
		Click();
		Assert.Same(about.TextureList[2], Shown(info.InformationPanel.transform));
		Assert.Equal("", info.txUp.text);

		Press(KeyCode.Escape);
		Assert.False(info.gameObject.activeSelf);
		// Closing resets the page back to the first.
		Assert.Equal(0, info.textureIndex);
	}

	[Fact]
	public void HowToPlay3DButton_HoverGrowsAndGlows_ClickOrContinueOpensPagesOnPageOne_OptionsButtonOpensOptions()
	{
		MainCamera(-10);
		GlobalOptions options = Options();
		UI_MainMenuInformation info = HowToPlay();
		Button3D_Plane howToPlay = Clickable<Button3D_Plane>("HowToPlay", Vector3.zero);
		howToPlay.Hover = Tex();
		howToPlay.newScaleSize = 0.2f;
		howToPlay.PlaneInformation = info.gameObject;
		howToPlay.TextureList = new[] { Tex(), Tex() };
		Button3D_Plane optionsButton = Clickable<Button3D_Plane>("Options", new Vector3(0, 1, 0));
		Navigation(howToPlay.gameObject, optionsButton.gameObject);

		PointAt(howToPlay);
		// Hover grows the button by newScaleSize from 1 to 1.2 and swaps in the hover texture.
		Assert.Equal(1.2f, howToPlay.transform.localScale.x, 3);
		Assert.Same(howToPlay.Hover, Shown(howToPlay));
		Click();
		Assert.True(info.gameObject.activeSelf);
		Assert.Same(howToPlay.TextureList[0], Shown(info.InformationPanel.transform));
		Assert.False(options.Visible);
		Press(KeyCode.Escape);

		// from the keys: down from none selects the first item, up the last; Continue clicks it
		Input.mousePosition = Vector3.zero;
		// Down from no selection picks the first item, the how-to-play button, so Continue reopens
		// the pages on page 0.
		Select(-1);
		Press(KeyCode.Space);
		Assert.True(info.gameObject.activeSelf);
		Assert.Same(howToPlay.TextureList[0], Shown(info.InformationPanel.transform));
		Press(KeyCode.Escape);
		// Up then lands on the options button, the last item.
		Select(1);
		Press(KeyCode.Space);
		Assert.True(options.Visible);
	}

	[Fact]
	public void MenuFlashes_DriftFadeAndGrow_ThenGo()
	{
		GameObject icon = Go("Map Icon");
		GUITexture gt = icon.AddComponent<GUITexture>();
		UI_TranslateY drift = icon.AddComponent<UI_TranslateY>();
		// A 200 by 100 texture; after 30 frames the inset width is 99.8, about half of 200.
		drift.textureList = new[] { new Texture2D(200, 100) };
		drift.time_to_fade = 1f;
		UI_ScaleX bar = Go("Flash Bar").AddComponent<UI_ScaleX>();
		bar.newScaleX = 0.5f;

		Host.Frames(30);
		Assert.Equal(99.8f, gt.pixelInset.width, 3);   // half the picked texture's size
		Assert.InRange(icon.transform.position.y, 0.09f, 0.11f);
		Assert.InRange(gt.color.a, 0.6f, 0.8f);
		Assert.InRange(bar.transform.localScale.x, 0.45f, 0.55f);
		Host.Frames(40);
		// Unity's bool conversion is false for a destroyed object: the icon is gone after 70
		// frames while the bar lasts until somewhere within the next 60.
		Assert.False(icon);
		Assert.True(bar);
		Host.Frames(60);
		Assert.False(bar);
	}

	[Fact]
	public void Button2D_HoverThenClick_RaisesOnClickAndLoadsItsLevel()
	{
		GameAssets.Register();
		GameObject menu = Go("Menu");
		GameObject go = Go("Play", menu.transform);
		// Placed at the viewport centre, which the pointer at 640, 360 hits on the 1280 by 720
		// screen.
		go.transform.position = new Vector3(0.5f, 0.5f, 0);
		go.transform.localScale = new Vector3(0.2f, 0.1f, 1);
		GUITexture gt = go.AddComponent<GUITexture>();
		Button2D b = go.AddComponent<Button2D>();
		b.Normal = Tex(); b.Hover = Tex(); b.Clicked = Tex();
		b.newScaleSize = 0.05f;
		b.LevelToLoad = "Level 1";
		Button2D clicked = null;
		b.OnClick += t => clicked = t;

		Input.mousePosition = new Vector3(640, 360);
		Host.Frames();
		Assert.Same(b.Hover, gt.texture);
		// Hover grows the scale from 0.2 by newScaleSize 0.05 to 0.25.
		Assert.Equal(0.25f, go.transform.localScale.x, 3);
		Click();
		Assert.Same(b, clicked);
		// Clicking hides the button's parent menu before the level loads.
		Assert.False(menu.activeSelf);
		RunLoad("Level 1");
	}

	// ---- 4. level select ----

	static LevelSelectUI LevelSelect()
	{
		MainCamera(-10);
		GameAssets.Register();
		// The level-select helpers also create InputSetup and register the game assets, as the
		// scene has them.
		Go("Input Setup").AddComponent<InputSetup>();
		// The static difficulty choice is reset to Easy so a value left by another test can't
		// change which sprite shows as selected.
		LevelSelectButton.lastSelectedDifficulty = LevelDifficulty.Easy;
		GameObject go = Go("Level Select UI", null, false);
		LevelSelectUI ui = go.AddComponent<LevelSelectUI>();
		// The page starts inactive so it is hidden until a level button opens it.
		LevelInformationPage page = ui.levelInfoPage = Go("Information Page", go.transform, false).AddComponent<LevelInformationPage>();
		page.txtBestTime = UI<Text>("Best", page.transform);
		page.txtTime1 = UI<Text>("Time 1", page.transform); page.txtTime2 = UI<Text>("Time 2", page.transform); page.txtTime3 = UI<Text>("Time 3", page.transform);
		page.imgBtnEasy = UI<Image>("Easy", page.transform); page.imgBtnHard = UI<Image>("Hard", page.transform);
		page.sprEasy = new Sprite(); page.sprEasySelected = new Sprite(); page.sprHard = new Sprite(); page.sprHardSelected = new Sprite();
		ui.uiMultiplay = Go("Multiplay", go.transform, false).AddComponent<UI_Multiplay>();
		go.SetActive(true);
		return ui;
	}

	static LevelSelectButton LevelButton(int level)
	{
		LevelSelectButton b = Clickable<LevelSelectButton>("Level " + level, Vector3.zero);
		b.level = level;
		b.tex_Locked = Tex(); b.tex_Normal = Tex(); b.tex_Hover = Tex();
		return b;
	}

	[Fact]
	public void LevelSelect_UnlockedLevelShowsTimes_PlayResetsCountersAndLoadsEasy()
	{
		LevelInformationPage page = LevelSelect().levelInfoPage;
		// Completing Level 2 unlocks Level 3; its saved Easy best of 83.5 s shows as 1m 23.5s.
		Statistics.SetLevelCompleted("Level 2", true);
		PlayerPrefs.SetFloat("Level 3 EasyBest Time Taken", 83.5f);
		PlayerPrefs.SetInt("Death Counter", 12);
		PlayerPrefs.SetInt("Score", 345);
		Statistics.SaveLevelDeathCounter(4);
		GUIText deaths = Go("Deaths").AddComponent<GUIText>();
		deaths.gameObject.AddComponent<TotalDeaths>();
		GUIText coins = Go("Coins").AddComponent<GUIText>();
		coins.gameObject.AddComponent<CoinsCollected>().isHighScore = true;
		LevelSelectButton b = LevelButton(3);

		PointAt(b);
		Assert.Same(b.tex_Hover, Shown(b));
		Click();
		Assert.True(page.isShowing);
		Assert.Equal("1m 23.5s", page.txtBestTime.text);
		// Level 3 Easy's three time targets, 90, 65 and 50 seconds, in the same format.
		Assert.Equal(new[] { "1m 30.0s", "1m 5.0s", "50.0s" }, new[] { page.txtTime1.text, page.txtTime2.text, page.txtTime3.text });
		Assert.True(page.imgBtnHard.gameObject.activeSelf);
		// Easy shows its selected sprite because lastSelectedDifficulty was reset to Easy.
		Assert.Same(page.sprEasySelected, page.imgBtnEasy.sprite);
		Assert.Equal("12", deaths.text);
		// The score of 345 is zero-padded to ten digits.
		Assert.Equal("0000000345", coins.text);

		page.Play();
		// Play clears the level death counter seeded at 4 before loading the Easy variant.
		Assert.Equal(0, Statistics.GetLevelDeathCounter());
		RunLoad("Level 3 Easy");
	}

	[Fact]
	public void LevelSelect_LockedLevelIgnoresClick()
	{
		LevelInformationPage page = LevelSelect().levelInfoPage;
		LevelSelectButton b = LevelButton(4);   // Level 3 not completed in either difficulty
		Host.Frames();
		// The locked texture is in place after one frame, before any hover.
		Assert.Same(b.tex_Locked, Shown(b));
		PointAt(b);
		Click();
		Assert.False(page.isShowing);
	}

	[Fact]
	public void LevelInformationPage_LevelWithoutEasy_HidesDifficultyAndPlaysHard()
	{
		LevelInformationPage page = LevelSelect().levelInfoPage;
		LevelSelectButton b = LevelButton(1);
		PointAt(b);
		Click();
		Assert.True(page.isShowing);
		// Level 1 has no difficulty choice, so both difficulty buttons are hidden.
		Assert.False(page.imgBtnEasy.gameObject.activeSelf);
		Assert.False(page.imgBtnHard.gameObject.activeSelf);
		// No saved best time for the level gives this text.
		Assert.Equal("No Record", page.txtBestTime.text);
		Press(KeyCode.Escape);
		Assert.False(page.isShowing);
		// The pointer is still on the button, so clicking again reopens the page; Play then loads
		// the plain level name with no difficulty suffix.
		Click();
		page.Play();
		RunLoad("Level 1");
	}

	// ---- 5. options and key bindings ----

	[Fact]
	public void Options_ShowSavedPrefs_ApplyChanges_RebindKey_SaveOnClose()
	{
		PlayerPrefs.SetFloat("SFX_Volume", 0.5f);
		PlayerPrefsX.SetBool("SpeechBubblesEnabled", false);
		GlobalOptions o = Options();
		// Two frames let the options load the saved prefs and apply them to the audio manager.
		Host.Frames(2);
		Assert.Equal(0.5f, o.SfxSlider.value);
		Assert.Equal(0.5f, AudioManager.Instance.globalVolumeSfx);
		Assert.True(o.BgmToggle.isOn);
		Assert.False(o.SpeechBubbleToggle.isOn);
		// Before any change the resolution label reads 1280 x 720 and the controller type is Xbox
		// 360 / Generic.
		Assert.Equal("1280 x 720 (16:9)", o.ddResolutions.label.text);
		Assert.Equal("Current Controller Type: Xbox 360 / Generic", Listed<Text>(o, "ControllerTypeText").text);

		o.ShowHide();
		o.BgmSlider.value = 0.25f;
		o.SfxToggle.isOn = false;
		// Slider and toggle changes take effect at once: music volume follows the slider, and
		// turning SFX off zeroes its volume and stores SFX_Enabled as false.
		Assert.Equal(0.25f, AudioManager.Instance.globalVolumeMusic);
		Assert.Equal(0f, AudioManager.Instance.globalVolumeSfx);
		Assert.False(PlayerPrefsX.GetBool("SFX_Enabled", true));
		o.ddResolutions.Open();
		// Opening the dropdown builds one row per resolution; pressing the 1920 by 1080 row sets
		// the screen width.
		o.ddResolutions.GetComponentsInChildren<Button>().First(r => r.GetComponentInChildren<Text>().text == "1920 x 1080 (16:9)").Press();
		Assert.Equal(1920, Screen.width);

		Listed<Button>(o, "A_1").Press();
		Host.Frames();
		// Pressing the A_1 row puts it in listening mode; the next key pressed, J, becomes Tempo
		// Left's slot 1, and the row is then looked up as J_1.
		Assert.Equal("Press a Key", Listed<Button>(o, "A_1").GetComponentInChildren<Text>().text);
		Press(KeyCode.J);
		Host.Frames(3);
		Assert.Equal("J", cInput.GetText("Tempo Left", 1));
		Assert.Equal("J", Listed<Button>(o, "J_1").GetComponentInChildren<Text>().text);

		o.ShowHideEx();
		Assert.False(o.Visible);
		// The BGM volume is read back from prefs after the panel closes.
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGM_Volume"));
	}

	[Theory]
	[InlineData(-1, "PlayStation 4", "Joy1 Axis 3-")]    // no saved choice: a PS4 pad found switches to its defaults
	[InlineData(0, "Xbox 360 / Generic", "Joy1 Axis 4-")] // a saved choice sticks
	public void Options_Ps4PadSwitchesDefaultsUnlessATypeIsSaved(int saved, string shown, string chubbsLeft)
	{
		// A saved value of -1 means nothing is stored.
		if (saved >= 0) PlayerPrefs.SetInt("ControllerType", saved);
		Input.SetJoystickNames(new[] { "Wireless Controller" });
		Input.SetAxis("Joy1 Axis 4", -1);
		Input.SetAxis("Joy1 Axis 5", -1);
		GlobalOptions o = Options();
		// Ten frames give the options time to look at the connected pad.
		Host.Frames(10);
		Assert.Equal("Current Controller Type: " + shown, Listed<Text>(o, "ControllerTypeText").text);
		// The defaults differ in slot 2 of Chubbs Left: axis 3 for the PS4 layout, axis 4 for Xbox
		// 360 / Generic.
		Assert.Equal(chubbsLeft, cInput.GetText("Chubbs Left", 2));
	}

	[Fact]
	public void InputSetup_BindsTheDefaultKeys()
	{
		Go("Input Setup").AddComponent<InputSetup>();
		Input.SetKey(KeyCode.Quote, true);
		Host.Frames();
		// Holding the quote key drives Player2_Horizontal to 1 through the bindings InputSetup
		// makes.
		Assert.Equal(1f, cInput.GetAxis("Player2_Horizontal"));
		Assert.Equal("Joystick1Button2", cInput.GetText("Continue", 2));
	}

	// ---- 6. the in-game console ----

	static string ConsoleLog()
	{
		// The console's text log is a private field, read by reflection from the console instance
		// found in the scene.
		return (string)typeof(InputConsole).GetField("_output", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Object.FindObjectOfType<InputConsole>());
	}

	static void TypeLine(string line)
	{
		// One KeyDown event per character, then Return, all handled in a single frame.
		foreach (char ch in line) Event.Enqueue(new Event { type = EventType.KeyDown, character = ch });
		Event.Enqueue(new Event { type = EventType.KeyDown, keyCode = KeyCode.Return });
		Host.Frames();
	}

	[Fact]
	public void Console_BackQuoteOpens_TypedLineEchoedAndHandedToListeners()
	{
		string got = null;
		InputConsole.OnConsoleInput.AddListener(s => got = s);
		Press(KeyCode.BackQuote);
		TypeLine("god");
		Assert.Equal("god", got);
		// The line is handed to the listener as typed, and the log echoes it with a leading "> ".
		Assert.Contains("> god", ConsoleLog());
	}

	[Fact]
	public void Console_ClosedAgain_TakesNoInput()
	{
		string got = null;
		InputConsole.OnConsoleInput.AddListener(s => got = s);
		Press(KeyCode.BackQuote);
		// A second back-quote closes the console again, so the typed line reaches neither listener
		// nor log.
		Press(KeyCode.BackQuote);
		TypeLine("god");
		Assert.Null(got);
		Assert.Equal("", ConsoleLog());
	}

	// ---- 7. the loading screen ----

	[Theory]
	[InlineData(false)]   // a level: fades in with a random unlocked goat and a progress bar
	[InlineData(true)]    // the credits button: fades to black, no goat
	public void LoadScreen_FadesInWithGoatOrToBlack_LoadsSwitchesObjectsStoresStats_IgnoresSecondRequest(bool credits)
	{
		GameAssets.Register();
		SteamManager.Initialized = true;
		GameObject steam = Go("Steam");
		steam.AddComponent<SteamManager>();
		SteamFunctions stats = steam.AddComponent<SteamFunctions>();
		GameObject menuOnly = Go("Menu Only");
		// The menu's load info lists menuOnly to switch off when a load starts.
		Go("Load Info").AddComponent<LoadScreenInfo>().objsToDisable = new[] { menuOnly };
		string level = credits ? "Credits" : "Level 2";
		GameObject hud = null;
		// The loaded scene makes the HUD inactive and a load info that switches it on once loading
		// ends.
		Host.RegisterScene(level, () => {
			hud = Go("HUD", null, false);
			LoadScreenInfo entering = Go("Load Info").AddComponent<LoadScreenInfo>();
			entering.objsToDisable = new GameObject[0];
			entering.objsToEnable = new[] { hud };
		});
		AboutButton creditsButton = Go("btnCredits").AddComponent<AboutButton>();
		creditsButton.IsCreditsButton = true;
		if (credits) Options();
		Host.Frames(3);
		stats.TotalKnockOutCount = 7;

		if (credits) creditsButton.ClickMouse();
		else LoadScreen.Instance.LoadLevel(level);
		// Objects listed by the current scene are switched off at once, before any frame.
		Assert.False(menuOnly.activeSelf);
		Host.Frames(25);
		// A second request during a running load is ignored; the test still ends in the first
		// level.
		LoadScreen.Instance.LoadLevel("Level 9");
		LoadScreen screen = LoadScreen.Instance;
		GameObject goat = screen.chara;
		// For a level the screen holds a goat under itself with no PlayerController; the credits
		// load shows none.
		Assert.Equal(!credits, goat && goat.transform.parent == screen.transform && !goat.GetComponent<PlayerController>());
		Assert.Equal(!credits, screen.progressBar.gameObject.activeSelf);
		Color bg = screen.background.canvasRenderer.GetColor();
		// The background is faded in past half alpha, with red 1 for a level and 0 (black) for
		// credits.
		Assert.Equal(credits ? 0f : 1f, bg.r);
		Assert.True(bg.a > 0.5f);
		RunLoad(level);
		Host.Frames(30);
		Assert.True(hud.activeSelf);
		Assert.False(screen.background.gameObject.activeSelf);
		// After loading and 30 more frames, the HUD is on, the background is hidden and the goat
		// is destroyed.
		Assert.False(goat);
		Assert.Equal(level, Application.loadedLevelName);
		int knockouts;
		SteamUserStats.GetStat("knockout_count", out knockouts);
		Assert.Equal(7, knockouts);
	}
}
