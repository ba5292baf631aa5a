/*
 * Drives the coin shop and the goats' equipment through the hosted engine. The constructor builds
 * a small catalogue of equipment, one dye and three themes, and registers it as the "ItemManager"
 * resource. OpenShop assembles a shop scene by hand and fills the ShopController's private fields
 * through reflection. Click presses a button by moving the mouse to where the main camera sees it.
 * Tests then read the controller's fields back through Shop<T>, B, Column and BuyShown, all of
 * which need OpenShop to have set shop first; the catalogue and equipment tests use the registered
 * catalogue without opening the shop.
 */
using System.Linq;
using System.Reflection;
using Brivetia.Text;
using Brivetia.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Fixture;

// Issue 9: the coin shop (browse, buy, preview) and the goats' equipment.
public class ShopTests : EngineTest
{
	// Catalogue: Chubbs sells Scarf(sort 1), Boots(2), Hat(3) and Vest(0, bought in OpenShop); Tempo a Cap; themes one of each kind.
	ShopItemEqp hat, scarf, boots, vest, cap;
	ShopItemDye pink;
	/// <summary>
	/// There is one theme each of Character, Sky and Block, so each theme filter in Browse leaves
	/// exactly one entry.
	/// </summary>
	ShopItemTheme donut, sky, tiles;
	/// <summary>
	/// Set only by OpenShop, and stays null in tests that never open the shop.
	/// </summary>
	ShopController shop;

	public ShopTests()
	{
		GameAssets.Register();	// goats, equipment models, the loading screen; the catalogue below replaces its own
		// The arguments are name, item index, type, joint, price and sort order. Hat and Cap share
		// index 1 and the Head type but sit in different goats' arrays, which the catalogue lookup
		// test uses to tell goats apart.
		hat = Eqp("Hat", 1, EquipmentType.Head, EquipmentPosition.Head, 50, 3);
		scarf = Eqp("Scarf", 2, EquipmentType.Neck, EquipmentPosition.Neck_1, 500, 1);
		boots = Eqp("Boots", 3, EquipmentType.Feet, EquipmentPosition.Feet, 10, 2);
		vest = Eqp("Vest", 4, EquipmentType.Body, EquipmentPosition.Body_1, 20, 0);
		cap = Eqp("Cap", 1, EquipmentType.Head, EquipmentPosition.Head, 10, 0);
		// The dye is built inline with its own 1x1 texture; the equipment test compares the goat's
		// material against this exact texture object.
		pink = new ShopItemDye { name = "Pink", itemIndex = 1, price = 30, sellInShop = true, dyeTexture = new Texture2D(1, 1) };
		donut = Theme("Donut", 2, ThemeType.Character, 100);
		sky = Theme("Night Sky", 1, ThemeType.Sky, 40);
		tiles = Theme("Stone", 1, ThemeType.Block, 60);
		ItemManager catalogue = ScriptableObject.CreateInstance<ItemManager>();
		catalogue.chubbsEqp = new[] { hat, scarf, boots, vest };
		catalogue.tempoEqp = new[] { cap };
		// Every goat's equipment and dye array is set, the unused ones as empty arrays, so the
		// catalogue holds no null arrays.
		catalogue.donutEqp = catalogue.noodlesEqp = new ShopItemEqp[0];
		catalogue.chubbsDyes = new[] { pink };
		catalogue.tempoDyes = catalogue.donutDyes = catalogue.noodlesDyes = new ShopItemDye[0];
		catalogue.themeItems = new[] { donut, sky, tiles };
		Resources.Register("ItemManager", catalogue);
	}

	/// <summary>
	/// Registers a blank icon under Icons/&lt;name&gt; and points iconPath at it, so the shop can
	/// load each item's icon; Browse checks that the Boots slot shows exactly the registered
	/// texture. The description is "&lt;name&gt; text", which is what the item slots display.
	/// </summary>
	static ShopItemEqp Eqp(string name, int index, EquipmentType type, EquipmentPosition joint, int price, int sort)
	{
		Resources.Register("Icons/" + name, new Texture2D(1, 1));
		return new ShopItemEqp { name = name, itemIndex = index, eqpType = type, joint = joint, price = price, sortOrder = sort, sellInShop = true,
			modelPath = "Prefabs/Equipment/" + name, iconPath = "Icons/" + name, description = name + " text" };
	}

	/// <summary>
	/// Themes get no icon or model path; only their description text, e.g. "Donut text", is checked
	/// in the slots.
	/// </summary>
	static ShopItemTheme Theme(string name, int index, ThemeType type, int price)
	{
		return new ShopItemTheme { name = name, itemIndex = index, themeType = type, price = price, sellInShop = true, description = name + " text" };
	}

	/// <summary>
	/// New children sit at z = 10 in the parent's local space, which puts shop buttons in front of
	/// the scene camera where Click can project them; x and y spread them apart.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, 10);
		return g;
	}

	/// <summary>
	/// Reads an instance field, public or private, by name through reflection. A misspelt name
	/// makes GetField return null, and the call then throws a NullReferenceException.
	/// </summary>
	static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }
	T Shop<T>(string field) { return Get<T>(shop, field); }
	/// <summary>
	/// Calls make three times, giving three separate objects, one for each item slot on a page.
	/// </summary>
	static T[] Three<T>(System.Func<T> make) { return new[] { make(), make(), make() }; }

	// The shop scene: a camera, the controller with its buttons (laid out in front of the camera), three item slots, Fabian, the dialog, the preview.
	void OpenShop(int score)
	{
		// The starting coins; Browse expects txtCoins to show this number.
		PlayerPrefs.SetInt("Score", score);
		// Marks Chubbs' item 4, the Vest, as already bought, so listings put it after the unowned
		// items with a "Purchased" note.
		PlayerPrefsX.SetBool("Chubbs_eqp_4_bought", true);
		new GameObject("Input").AddComponent<InputSetup>();
		Camera cam = MainCamera();

		GameObject root = new GameObject("Shop");
		// The root stays inactive while the fields are filled, so the components' Awake and Start
		// run only once it is activated below, with every field already set.
		root.SetActive(false);
		shop = root.AddComponent<ShopController>();
		// n counts the buttons made so far and lays them out in rows of eight: x runs from -3.5 to
		// 3.5 and each row is 1.2 higher. For example, the tenth button (n = 9) lands at x = 9 % 8
		// - 3.5 = -2.5 and y = 1 * 1.2 - 2.5 = -1.3. No two buttons overlap, so a click reaches
		// only the one aimed at.
		int n = 0;
		System.Func<GameObject, string, SimpleButton> button = (parent, name) =>
		{
			GameObject b = Child(parent, name, n % 8 - 3.5f, n++ / 8 * 1.2f - 2.5f);
			// The collider is what the click's ray can hit. Browse reads the TextMesh colour to
			// see which filter is selected.
			b.AddComponent<BoxCollider>();
			b.AddComponent<TextMesh>();
			b.AddComponent<SpriteRenderer>();
			return b.AddComponent<SimpleButton>();
		};
		Set(shop, "mainCamera", cam);
		// Each sound is its own named one-second clip, so tests can check by reference which one
		// was played.
		foreach (string f in new[] { "sfxBuy", "sfxNoBuy", "sfxMenu", "sfxUISelect" }) Set(shop, f, new AudioClip(f, 1f));
		Set(shop, "clipAnimator", Child(root, "Clip").AddComponent<Animator>());
		foreach (string f in new[] { "btnEqps", "btnDyes", "btnThemes", "btnLeft", "btnRight", "btnEqpAll", "btnEqpHead", "btnEqpNeck", "btnEqpBody",
			"btnEqpFeet", "btnThemesAll", "btnThemesChara", "btnThemesSkies", "btnThemesTiles", "btnThemesSea" })
			Set(shop, f, button(root, f));
		Set(shop, "txtCoins", Child(root, "Coins").AddComponent<Text>());
		// Each slot array below has three entries, one per item on a page; a page with fewer items
		// blanks the rest, as page two in Browse shows.
		Set(shop, "itemIconRenderers", Three(() => Child(root, "Icon").AddComponent<MeshRenderer>()));
		Set(shop, "itemTexts", Three(() =>
		{
			TextWrapper w = Child(root, "Text").AddComponent<TextWrapper>();
			w.textMesh.font = new Font();
			return w;
		}));
		Set(shop, "sprMagnify", Three(() => Child(root, "Magnify").AddComponent<SpriteRenderer>()));
		Set(shop, "itemBuyButtons", Three(() => button(root, "Buy")));
		Set(shop, "itemPreviewButtons", Three(() => button(root, "View")));
		Set(shop, "itemCoinUI", Three(() => Child(root, "CoinUI").transform));
		Set(shop, "itemCoinsTexts", Three(() => Child(root, "Price").AddComponent<TextMesh>()));
		Set(shop, "itemTextNotes", Three(() => Child(root, "Note").AddComponent<TextMesh>()));
		// One entry per goat, in the order Chubbs, Tempo, Donut, Noodles. Browse expects only
		// Chubbs and Tempo on the first page, and the buy test expects Donut in the third slot
		// once its theme is bought.
		Set(shop, "listShopCharaInfo", new[] { e_Character.Chubbs, e_Character.Tempo, e_Character.Donut, e_Character.Noodles }
			.Select(c => new ShopCharacterInfo { chara = c, icon = new Texture2D(1, 1) }).ToList());
		GameObject fabian = Child(root, "Fabian");
		fabian.AddComponent<Animator>();
		Set(shop, "fabian", fabian.AddComponent<Fabian>());
		GameObject preview = Child(root, "Preview");
		preview.transform.localPosition = new Vector3(0, 0, -5);	// the goat behind the camera, its close button among the others
		ShopPreviewUI p = preview.AddComponent<ShopPreviewUI>();
		// The close button is a field of the preview, not of the controller.
		Set(p, "btnClose", button(preview, "Close"));
		Set(shop, "shopPreview", p);
		Set(shop, "btnMenu", Child(root, "Menu").AddComponent<Button>());
		GameObject dialog = Child(root, "Dialog");
		// The dialog's fields are public and set directly; the buy tests press btnPay and btnNah
		// and read txt.
		DialogBuyItem d = dialog.AddComponent<DialogBuyItem>();
		d.bubble = Child(dialog, "Bubble").transform;
		d.txt = Child(dialog, "Question").AddComponent<Text>();
		d.btnPay = Child(dialog, "Pay").AddComponent<Button>();
		d.btnNah = Child(dialog, "Nah").AddComponent<Button>();
		Set(shop, "dlgBuyItem", d);
		Set(shop, "sprBtnBuy", new Sprite());
		Set(shop, "sprBtnView", new Sprite());
		Set(shop, "tfmEqpMenu", Child(root, "EqpMenu").transform);
		Set(shop, "tfmThemesMenu", Child(root, "ThemesMenu").transform);
		// Activation starts all the components at once; the single frame lets them run their first
		// update before any test reads them.
		root.SetActive(true);
		Host.Frames(1);
	}

	/// <summary>
	/// A negative slot reads a single button field; otherwise the field is an array and the slot
	/// picks one entry, e.g. B("itemBuyButtons", 0) is the first slot's buy button.
	/// </summary>
	SimpleButton B(string field, int slot = -1) { return slot < 0 ? Shop<SimpleButton>(field) : Shop<SimpleButton[]>(field)[slot]; }

	// A left click through the host: the mouse over the button as the camera sees it, pressed and released; then time for the page to turn.
	static void Click(Component b, int wait = 80)
	{
		// The position is projected with Camera.main, so the scene's camera must be the main one.
		Input.mousePosition = Camera.main.WorldToScreenPoint(b.transform.position);
		Input.SetMouseButton(0, true);
		// The button is held for exactly one frame, then released. wait frames follow, 80 by
		// default; the buy tests pass 60 and the preview test 1 when they inspect state sooner.
		Host.Frames(1);
		Input.SetMouseButton(0, false);
		Host.Frames(wait);
	}

	/// <summary>
	/// Reads a text array field as strings: TextWrapper entries by their text property, every other
	/// entry cast to TextMesh. Any other component type fails the cast.
	/// </summary>
	string[] Column(string field) { return Shop<Component[]>(field).Select(c => c is TextWrapper ? ((TextWrapper)c).text : ((TextMesh)c).text).ToArray(); }
	/// <summary>
	/// A slot's buy button counts as shown when its own GameObject is active, regardless of its
	/// parents.
	/// </summary>
	bool[] BuyShown() { return Shop<SimpleButton[]>("itemBuyButtons").Select(b => b.gameObject.activeSelf).ToArray(); }

	[Fact]
	public void Browse_ListsUnownedFirstInPagesAndFilters()
	{
		// 100 coins covers the 10-coin Boots and 50-coin Hat but not the 500-coin Scarf. That is
		// why, on the first equipment page, only the first slot reads "Not enough coins" and hides
		// its buy button.
		OpenShop(100);
		Assert.Equal("100", Shop<Text>("txtCoins").text);
		// The first page lists goats rather than items; the third slot is blank.
		Assert.Equal(new[] { "View Chubbs Equipment", "View Tempo Equipment", "" }, Column("itemTexts"));

		Click(B("itemBuyButtons", 0));	// Chubbs' equipment: unowned by sort order, then the bought Vest
		Assert.Equal(new[] { "Scarf text", "Boots text", "Hat text" }, Column("itemTexts"));
		Assert.Equal(new[] { "500", "10", "50" }, Column("itemCoinsTexts"));
		Assert.Equal(new[] { "Not enough coins", "", "" }, Column("itemTextNotes"));
		Assert.Equal(new[] { false, true, true }, BuyShown());
		Assert.Same(Resources.Load<Texture2D>("Icons/Boots"), Shop<MeshRenderer[]>("itemIconRenderers")[1].material.mainTexture);

		// The three unowned items fill page one, so the bought Vest moves alone to page two, with
		// no buy buttons shown.
		Click(B("btnRight"));
		Assert.Equal(new[] { "Vest text", "", "" }, Column("itemTexts"));
		Assert.Equal(new[] { "Purchased", "", "" }, Column("itemTextNotes"));
		Assert.Equal(new[] { false, false, false }, BuyShown());

		// The Head filter leaves only the Hat, and the selected filter's label turns yellow.
		Click(B("btnEqpHead"));
		Assert.Equal(new[] { "Hat text", "", "" }, Column("itemTexts"));
		Assert.Equal(Color.yellow, Shop<SimpleButton>("btnEqpHead").GetComponent<TextMesh>().color);

		Click(B("btnThemes"));
		Assert.Equal(new[] { "Donut text", "Night Sky text", "Stone text" }, Column("itemTexts"));
		// The Sky filter keeps the one Sky theme out of the three.
		Click(B("btnThemesSkies"));
		Assert.Equal(new[] { "Night Sky text", "", "" }, Column("itemTexts"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Browse_EscapeOrMenuLeavesForLevelSelect(bool menu)
	{
		OpenShop(100);
		// Escape and the menu button are tried only after this wait.
		Host.Frames(130);	// the menu button shows after Fabian's welcome
		if (menu) Shop<Button>("btnMenu").Press();
		else Input.SetKey(KeyCode.Escape, true);
		// 300 frames give the loading screen time to finish, which the last assert checks.
		Host.Frames(300);
		// Compared with == rather than Assert.Null: a destroyed Unity object equals null through
		// Unity's overloaded operator while the reference itself is still set.
		Assert.True(Shop<Fabian>("fabian") == null);
		Assert.Equal("Level Select", Application.loadedLevelName);
		Assert.False(LoadScreen.IsBusy);
	}

	[Fact]
	public void Buy_PayRecordsThemeTakesPriceAndUnlocksDonut()
	{
		// 200 coins less the Donut theme's 100 leaves the 100 that Score and txtCoins should show
		// after paying.
		OpenShop(200);
		Click(B("btnThemes"));
		Click(B("btnThemesChara"));
		// After 60 frames the dialog is expected to be open.
		Click(B("itemBuyButtons", 0), 60);
		DialogBuyItem dialog = Shop<DialogBuyItem>("dlgBuyItem");
		Assert.True(dialog.gameObject.activeSelf);
		Assert.Equal("Would you like to buy the Donut?", dialog.txt.text);

		dialog.btnPay.Press();
		Host.Frames(30);
		Assert.False(dialog.gameObject.activeSelf);
		// Bought themes are stored under theme_<type>_<index>_bought, here Character and index 2.
		Assert.True(PlayerPrefsX.GetBool("theme_Character_2_bought"));
		Assert.Equal(100, PlayerPrefs.GetInt("Score"));
		Assert.Equal("100", Shop<Text>("txtCoins").text);
		Assert.Equal("Purchased", Column("itemTextNotes")[0]);
		Assert.True(Played(Shop<AudioClip>("sfxBuy")));

		// Owning the Donut theme adds Donut's equipment to the goat list, in the third slot.
		Click(B("btnEqps"));
		Assert.Equal("View Donut Equipment", Column("itemTexts")[2]);
	}

	[Theory]
	[InlineData(200)]	// affordable: the dialogue opens and Nah declines
	[InlineData(30)]	// too dear: no buy button, no dialogue
	public void Buy_NahOrTooDearLeavesEverything(int score)
	{
		// The Night Sky costs 40. With 200 coins the buy button shows and opens the dialog; with
		// 30 it is hidden, so the click opens nothing.
		OpenShop(score);
		Click(B("btnThemes"));
		Click(B("btnThemesSkies"));
		Click(B("itemBuyButtons", 0), 60);
		DialogBuyItem dialog = Shop<DialogBuyItem>("dlgBuyItem");
		Assert.Equal(score >= sky.price, dialog.gameObject.activeSelf);
		if (dialog.gameObject.activeSelf) dialog.btnNah.Press();
		Host.Frames(30);
		// The refusal sound is expected only when the dialog was opened and declined.
		Assert.Equal(score >= sky.price, Played(Shop<AudioClip>("sfxNoBuy")));
		Assert.False(PlayerPrefsX.GetBool("theme_Sky_1_bought"));
		Assert.Equal(score, PlayerPrefs.GetInt("Score"));
		// BuyItem is called directly to show that the stored coins decide: it records the theme
		// and charges only when the score covers the price, so 200 drops to 160 while 30 stays 30.
		ShopTransactions.BuyItem(sky);
		Assert.Equal(score >= sky.price, PlayerPrefsX.GetBool("theme_Sky_1_bought"));	// only an affordable item can be bought later
		Assert.Equal(score >= sky.price ? score - sky.price : score, PlayerPrefs.GetInt("Score"));
	}

	[Fact]
	public void Preview_ShowsItemOnGoatUnsavedAndCloseHidesIt()
	{
		OpenShop(100);
		Click(B("itemBuyButtons", 0));
		Click(B("itemPreviewButtons", 2), 1);	// the Hat
		ShopPreviewUI preview = Shop<ShopPreviewUI>("shopPreview");
		EquipToCharacter goat = preview.GetComponentInChildren<EquipToCharacter>();
		Assert.True(preview.isShowing);
		Assert.Equal("Hat(Clone)", Get<Transform>(goat, "HeadBone").GetChild(0).name);
		// Previewing does not save: the head equipment key stays 0.
		Assert.Equal(0, PlayerPrefs.GetInt("ChubbsHead Equipment"));

		Input.mousePosition = new Vector3(100, 100, 0);	// drag the goat 40 pixels right: it turns 20 degrees
		Input.SetMouseButton(0, true);
		// OnMouseDown is sent by hand while the mouse is at x = 100, so the drag is measured from
		// there.
		goat.SendMessage("OnMouseDown");
		Input.mousePosition = new Vector3(140, 100, 0);
		Host.Frames(1);
		Input.SetMouseButton(0, false);
		Host.Frames(1);
		// Checked to one decimal place.
		Assert.Equal(190f, goat.transform.localRotation.eulerAngles.y, 1);

		Click(Get<SimpleButton>(preview, "btnClose"), 1);
		Assert.False(preview.isShowing);
		Assert.False(goat.gameObject.activeInHierarchy);
		Assert.Equal(0, PlayerPrefs.GetInt("ChubbsHead Equipment"));
	}

	/// <summary>
	/// Each call instantiates a fresh Chubbs goat from the prefab GameAssets registered, so on
	/// start-up it applies whatever loadout PlayerPrefs hold.
	/// </summary>
	EquipToCharacter Spawn() { return (EquipToCharacter)Object.Instantiate(Resources.Load<EquipToCharacter>("Prefabs/Characters/Goats/Chubbs")); }

	[Fact]
	public void Equip_WearsAtBonesSavesAndReloadsLoadout()
	{
		EquipToCharacter goat = Spawn();
		goat.Equip(hat);
		goat.Equip(boots);
		// Dye index 1 is the Pink dye from Chubbs' dye array.
		goat.SwitchDye(1);
		Assert.Equal("Hat(Clone)", Get<Transform>(goat, "HeadBone").GetChild(0).name);
		// Boots appear at all four foot bones; an x scale of -1 marks the mirrored copies.
		float[] legs = new[] { "FootBoneFL", "FootBoneFR", "FootBoneBL", "FootBoneBR" }.Select(b => Get<Transform>(goat, b).GetChild(0).localScale.x).ToArray();
		Assert.Equal(new[] { 1f, -1f, 1f, -1f }, legs);	// both right legs mirrored
		Assert.Same(pink.dyeTexture, goat.Actor.renderer.material.mainTexture);
		// Removing the feet empties the foot bones after a frame and stores 0 under the feet key,
		// while the head and dye keys keep 1.
		goat.RemoveEquipmentByType(EquipmentType.Feet);
		Host.Frames(1);
		Assert.Equal(0, Get<Transform>(goat, "FootBoneBR").childCount);
		Assert.Equal(new[] { 1, 0, 1 }, new[] { "ChubbsHead Equipment", "ChubbsFeet Equipment", "ChubbsDye" }.Select(k => PlayerPrefs.GetInt(k)));

		// Unity destroys an object at the end of the frame, so a frame passes before the
		// replacement goat spawns.
		Object.Destroy(goat.gameObject);
		Host.Frames(1);
		goat = Spawn();	// created again: its saved loadout comes back
		Assert.Equal("Hat(Clone)", Get<Transform>(goat, "HeadBone").GetChild(0).name);
		Assert.Same(pink.dyeTexture, goat.Actor.renderer.material.mainTexture);
		// A follower bound to the head bone; the test expects it to be destroyed once that joint
		// is gone.
		EquipmentGetJoint follower = new GameObject("Ribbon").AddComponent<EquipmentGetJoint>();
		follower.ObjectJoint = Get<Transform>(goat, "HeadBone");

		// UnEquip's mouse-down strips the goat: the head bone is emptied and both the head and dye
		// keys reset to 0.
		new GameObject("UnEquip").AddComponent<UnEquip>().Character = goat;
		Object.FindObjectOfType<UnEquip>().SendMessage("OnMouseDown");
		Host.Frames(1);
		Assert.Equal(0, Get<Transform>(goat, "HeadBone").childCount);
		Assert.Equal(new[] { 0, 0 }, new[] { "ChubbsHead Equipment", "ChubbsDye" }.Select(k => PlayerPrefs.GetInt(k)));
		Object.Destroy(goat.gameObject);
		Host.Frames(2);
		Assert.True(follower == null);	// its joint is gone
	}

	[Fact]
	public void Catalogue_LookupsByGoatAndOwnershipElseNothing()
	{
		ItemManager items = ItemManager.instance;
		Assert.Same(cap, items.FindEquipment(e_Character.Tempo, EquipmentType.Head, 1));	// each item's goat is the one whose array holds it
		Assert.Same(hat, items.FindEquipment(e_Character.Chubbs, EquipmentType.Head, 1));
		// Chubbs has no Neck item with index 1 (the Scarf has index 2), and None has no arrays at
		// all, so both lookups give null.
		Assert.Null(items.FindEquipment(e_Character.Chubbs, EquipmentType.Neck, 1));
		Assert.Null(items.FindEquipment(e_Character.None, EquipmentType.Head, 1));
		Assert.Same(pink, items.FindDye(e_Character.Chubbs, 1));
		// Tempo's dye array is empty.
		Assert.Null(items.FindDye(e_Character.Tempo, 1));

		// 100 coins buys the 50-coin Hat and then the 40-coin Sky theme, leaving 10.
		PlayerPrefs.SetInt("Score", 100);
		ShopTransactions.BuyItem(hat);
		ShopTransactions.BuyItem(sky);
		// Only owned items are available: the Hat under Head, no dye because Pink was never
		// bought, and no Character theme.
		Assert.Equal(new ShopItem[] { hat }, items.GetAvailableItems(e_Character.Chubbs, StumpItemCategory.Head));
		Assert.Empty(items.GetAvailableItems(e_Character.Chubbs, StumpItemCategory.Dye));
		Assert.Equal(new[] { sky }, items.GetAvailableThemes(ThemeType.Sky));
		Assert.Empty(items.GetAvailableThemes(ThemeType.Character));
	}

	[Fact]
	public void Catalogue_ItemOwnedOnlyWhenAllItsStickersCollected()
	{
		Host.MakingAssets = true;
		vest.unlockByCollectibles = new[] { new GameObject("Star"), new GameObject("Moon") };
		boots.unlockByCollectibles = new[] { new GameObject("Horn") };
		Host.MakingAssets = false;
		// Stickers are recorded under "<name>Sticker Collected": here one of the Vest's two
		// stickers and the Boots' only one.
		PlayerPrefsX.SetBool("StarSticker Collected", true);
		PlayerPrefsX.SetBool("HornSticker Collected", true);
		Assert.False(ShopTransactions.IsOwned(vest));
		Assert.True(ShopTransactions.IsOwned(boots));	// its one sticker
		// Star alone completes nothing, because the Vest still lacks Moon.
		Assert.Empty(ItemManager.instance.GetCollectibleUnlockedItem("Star"));
		PlayerPrefsX.SetBool("MoonSticker Collected", true);
		Assert.True(ShopTransactions.IsOwned(vest));
		// Moon completes the Vest's set, so a lookup by Moon returns it, while an unknown sticker
		// returns nothing.
		Assert.Equal(new ShopItem[] { vest }, ItemManager.instance.GetCollectibleUnlockedItem("Moon"));
		Assert.Empty(ItemManager.instance.GetCollectibleUnlockedItem("Sun"));
	}
}
