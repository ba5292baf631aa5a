/*
 * Registers, under Resources paths, the objects the game loads: a prefab for each of the four
 * goats, dust and anger effects, equipment models, a loading screen, the unlock popup and the
 * ItemManager catalogue. The prefabs are built between setting Host.MakingAssets true and false,
 * and the catalogue is registered after that. Components are wired by assigning their fields; Set
 * reaches private fields by reflection, and Child makes plain child objects.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What the game loads from Resources, built as the project's prefabs and data assets would hold it (art is blank).
public static class GameAssets
{
	/// <summary>
	/// Each clip is added to the actor's Animation under its own name.
	/// </summary>
	static readonly string[] Clips = { "anim_IDLE", "anim_WALK", "anim_JUMP", "anim_FALL", "anim_ROLL", "anim_DEATH", "anim_VICTORY", "anim_POKE", "anim_SKID" };
	/// <summary>
	/// Each name becomes a child of the actor and is stored in the EquipToCharacter field of the
	/// same name, so every entry must match a non-public instance field there.
	/// </summary>
	static readonly string[] Bones = { "HeadBone", "NeckBone", "NeckBone2", "BodyBone", "BodyBone2", "FootBoneFL", "FootBoneFR", "FootBoneBL", "FootBoneBR" };
	static readonly e_Character[] Goats = { e_Character.Tempo, e_Character.Chubbs, e_Character.Donut, e_Character.Noodles };

	public static void Register()
	{
		Host.MakingAssets = true;
		// The path ends in the enum name, for example "Prefabs/Characters/Goats/Tempo".
		foreach (e_Character c in Goats) Resources.Register("Prefabs/Characters/Goats/" + c, Goat(c));
		foreach (string dust in new[] { "DustWood", "DustStone" })
			Resources.Register("Prefabs/Effects/Dust/" + dust, new GameObject(dust).AddComponent<ParticleSystem>().gameObject);
		Resources.Register("Prefabs/Effects/Angry", new GameObject("Angry"));
		Resources.Register("Prefabs/Equipment/Hat", new GameObject("Hat"));
		Resources.Register("Prefabs/Equipment/Boots", new GameObject("Boots"));
		Resources.Register("Prefabs/Level Management/LoadingScreen", LoadingScreen());
		Resources.Register("Prefabs/GUI/PopupUnlock", Popup());
		Host.MakingAssets = false;
		Resources.Register("ItemManager", Catalogue());
	}

	static GameObject Goat(e_Character c)
	{
		GameObject goat = new GameObject(c.ToString());
		goat.tag = "Character";
		CapsuleCollider body = goat.AddComponent<CapsuleCollider>();
		// With centre y = 1 and height 2 the capsule spans y = 0 to 2, so the goat's feet are at
		// its origin.
		body.center = new Vector3(0, 1, 0);
		body.radius = 0.5f;
		body.height = 2;
		goat.AddComponent<Rigidbody>();
		GameObject actor = Child(goat, "Actor");
		actor.AddComponent<SkinnedMeshRenderer>();
		Animation anim = actor.AddComponent<Animation>();
		foreach (string clip in Clips) anim.AddClip(new AnimationClip(clip, 1.0f), clip);
		EquipToCharacter equip = goat.AddComponent<EquipToCharacter>();
		equip.Actor = actor;
		equip.characterCollider = body;
		foreach (string bone in Bones) Set(equip, bone, Child(actor, bone).transform);
		PlayerController player = goat.AddComponent<PlayerController>();
		player.characterName = c;
		// Each sound gets its own AudioSource on the goat root, three in all.
		player.sfx_Footsteps = Sound(goat, "Footsteps");
		player.sfx_Jump = Sound(goat, "Jump");
		player.sfx_Slide = Sound(goat, "Slide");
		player.tfmDustPoint = Child(goat, "Dust Point").transform;
		player.angryPoint = Child(goat, "Angry Point").transform;  // the effect shows 2.5 above it: over the head
		player.angryDistance = 20;  // the other goat this far ahead (the anti-cheat wall stands 30 behind)
		player.angryIdleTime = 5;  // seconds without moving, jumping or sliding
		player.levelCompleteSpeech = new[] { "We made it!", "Baaa!" };
		goat.AddComponent<PhotonView>();
		goat.AddComponent<Multiplay_Player>();
		goat.AddComponent<CreateAntiCheats>();
		return goat;
	}

	static GameObject LoadingScreen()
	{
		GameObject root = new GameObject("LoadingScreen");
		LoadScreen screen = root.AddComponent<LoadScreen>();
		screen.canvas = root.AddComponent<Canvas>();
		screen.background = Child(root, "Background").AddComponent<Image>();
		screen.progressBar = Child(root, "Progress Bar").AddComponent<Image>();
		screen.loadingText = Child(root, "Loading Text").AddComponent<Text>();
		return root;
	}

	// The banner that drops in for a sticker, an item or a place unlocked.
	static GameObject Popup()
	{
		GameObject root = new GameObject("PopupUnlock");
		root.AddComponent<Canvas>();
		PopupUnlock popup = root.AddComponent<PopupUnlock>();
		RawImage bg = Child(root, "Background").AddComponent<RawImage>();
		Set(popup, "_imgBg", bg);
		Set(popup, "_imgIcon", Child(bg.gameObject, "Icon").AddComponent<RawImage>());
		// Each texture's name drops the first four characters of its field, so "_texBgItem" gives
		// "BgItem".
		foreach (string tex in new[] { "_texBgCollectible", "_texBgItem", "_texBgPlaces", "_texPlacesPortal", "_texPlacesLilipad" })
			Set(popup, tex, new Texture2D(1, 1) { name = tex.Substring(4) });
		// Appear 0.5 s, stay 2 s, hide 0.5 s.
		Set(popup, "durationAnimAppear", 0.5f);
		Set(popup, "durationStay", 2.0f);
		Set(popup, "durationAnimHide", 0.5f);
		return root;
	}

	// The shop catalogue: per goat a free and a bought dye, a hat and boots; the two goats to unlock and the survival themes.
	static ItemManager Catalogue()
	{
		ItemManager m = ScriptableObject.CreateInstance<ItemManager>();
		// Every goat gets fresh arrays from separate calls, so no two goats share item objects.
		m.tempoDyes = Dyes(); m.chubbsDyes = Dyes(); m.donutDyes = Dyes(); m.noodlesDyes = Dyes();
		m.tempoEqp = Equipment(); m.chubbsEqp = Equipment(); m.donutEqp = Equipment(); m.noodlesEqp = Equipment();
		m.themeItems = new[] {
			Theme(ThemeType.Character, 2, "Donut", 300), Theme(ThemeType.Character, 3, "Noodles", 300),
			Theme(ThemeType.Block, 0, "Wood", 0), Theme(ThemeType.Block, 1, "Stone", 100),
			Theme(ThemeType.Sky, 0, "Morning", 0), Theme(ThemeType.Sky, 5, "Night", 100),
			Theme(ThemeType.Floor, 0, "Water", 0), Theme(ThemeType.Floor, 1, "Lava", 100) };
		return m;
	}

	static ShopItemDye[] Dyes()
	{
		return new[] {
			new ShopItemDye { name = "Natural", itemIndex = 0, defaultAvail = true, dyeTexture = new Texture2D(1, 1) },
			new ShopItemDye { name = "Golden", itemIndex = 1, sortOrder = 1, sellInShop = true, price = 50, description = "Shiny.", dyeTexture = new Texture2D(1, 1) } };
	}

	static ShopItemEqp[] Equipment()
	{
		return new[] {
			new ShopItemEqp { name = "Party Hat", itemIndex = 1, sellInShop = true, price = 30, description = "For the end of a level.", eqpType = EquipmentType.Head, joint = EquipmentPosition.Head, modelPath = "Prefabs/Equipment/Hat" },
			new ShopItemEqp { name = "Boots", itemIndex = 2, sortOrder = 1, sellInShop = true, price = 40, description = "Four of them.", eqpType = EquipmentType.Feet, joint = EquipmentPosition.Feet, modelPath = "Prefabs/Equipment/Boots" } };
	}

	static ShopItemTheme Theme(ThemeType type, int index, string name, int price)
	{
		// Price alone decides availability. Stone at 100 is sold and not owned at start, while
		// Wood at 0 is owned by default and never sold.
		return new ShopItemTheme { name = name, shortName = name, themeType = type, itemIndex = index, price = price, defaultAvail = price == 0, sellInShop = price > 0 };
	}

	static AudioSource Sound(GameObject go, string name)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(name, 0.3f);
		return source;
	}

	// A field the prefab serialises but keeps private.
	static void Set(object component, string field, object value)
	{
		// GetField looks on the runtime type, and the flags find only non-public instance fields
		// declared there.
		component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
