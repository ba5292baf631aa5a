/*
 * Runs the shop screen. In Awake it builds per-character and per-subtype lists of dyes, equipment
 * and themes, puts unowned items ahead of owned ones, and wires the buttons to a set of shared
 * state fields. Items are shown three to a page: ShowPage fills the slots from whichever list
 * GetItemsOnSale picks by activeCategory, selectingCharacter, selectedCharacter and the active
 * sub-filter. Equipment and dyes first show a grid of unlocked characters, and picking one lists
 * that character's items. Page and filter changes go through the ChangePage coroutine, whose
 * changingPage flag, like buyDialogueActive, exiting and the preview's isShowing, makes most
 * handlers ignore input. Purchases pass through DialogBuyItem and ShopTransactions, then the page
 * and the coin text are redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Brivetia.UI;
using Brivetia.Text;
using Brivetia.Utilities;
using Brivetia.Managers;

public class ShopController : MonoBehaviour
{
	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	private	AudioClip				sfxBuy;		// Itemmu buy
	[SerializeField]
	private	AudioClip				sfxNoBuy;	// Itemmu no bai
	[SerializeField]
	private	AudioClip				sfxMenu;	// Menu modoru
	[SerializeField]
	private	AudioClip				sfxUISelect;// UI Select

	[SerializeField]
	private	Animator				clipAnimator;

	[SerializeField]
	private	SimpleButton			btnEqps;
	[SerializeField]
	private	SimpleButton			btnDyes;
	[SerializeField]
	private	SimpleButton			btnThemes;

	[SerializeField]
	private	UnityEngine.UI.Text		txtCoins;

	/// <summary>
	/// Per-slot arrays: ShowPage and the button handlers index them 0 to 2, so each needs at least
	/// three entries, one per visible item slot.
	/// </summary>
	[SerializeField]
	private	MeshRenderer[]			itemIconRenderers;
	[SerializeField]
	private	TextWrapper[]			itemTexts;
	[SerializeField]
	private	SpriteRenderer[]		sprMagnify;
	/// <summary>
	/// Awake sets each button's value to its slot index, and the handlers add page * 3 to that
	/// index to find the item.
	/// </summary>
	[SerializeField]
	private	SimpleButton[]			itemBuyButtons;
	[SerializeField]
	private	SimpleButton[]			itemPreviewButtons;
	[SerializeField]
	private	Transform[]				itemCoinUI;
	[SerializeField]
	private	TextMesh[]				itemCoinsTexts;
	[SerializeField]
	private	TextMesh[]				itemTextNotes;

	/// <summary>
	/// Copied into shopCharaInfo in Awake; GetCharaIcon also searches this list directly.
	/// </summary>
	[SerializeField]
	private	List<ShopCharacterInfo>	listShopCharaInfo;

	[SerializeField]
	private	SimpleButton			btnLeft;
	[SerializeField]
	private	SimpleButton			btnRight;

	[SerializeField]
	private	Fabian					fabian;

	[SerializeField]
	private	ShopPreviewUI			shopPreview;

	[SerializeField]
	private	UnityEngine.UI.Button	btnMenu;

	[SerializeField]
	private	DialogBuyItem			dlgBuyItem;

	[SerializeField]
	private	Sprite					sprBtnBuy;
	[SerializeField]
	private	Sprite					sprBtnView;
	[SerializeField]
	private	Transform				tfmEqpMenu;		// Kiru bugoga kawaru nomagomi UI hyoji
	[SerializeField]
	private	Transform				tfmThemesMenu;	// Thema no nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnEqpAll;		// Kiru bugoga kawaru nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnEqpHead;		// Kiru bugoga kawaru nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnEqpNeck;		// Kiru bugoga kawaru nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnEqpBody;		// Kiru bugoga kawaru nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnEqpFeet;		// Kiru bugoga kawaru nomagomi UI hyoji

	[SerializeField]
	private	SimpleButton			btnThemesAll;	// Thema no nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnThemesChara;	// Thema no nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnThemesSkies;	// Thema no nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnThemesTiles;	// Thema no nomagomi UI hyoji
	[SerializeField]
	private	SimpleButton			btnThemesSea;	// Thema no nomagomi UI hyoji

	private	ItemType				activeCategory		= ItemType.Equipment;	// Eqp? Dye? Theme?
	private	bool					selectingCharacter	= true;					// Shibugami ka
	private	e_Character				selectedCharacter	= e_Character.Chubbs;	// Kiru bugo shibugami
	private	EquipmentType			activeEquipType		= EquipmentType.None;	// Kiru bugo modo
	private	ThemeType				activeThemeType		= ThemeType.None;		// Thema modo

	private	bool					changingPage;						// Page kawaru koto chu ka
	private	bool					exiting;							// Shop wo dat shi teru ka

	/// <summary>
	/// Zero-based; the first item on a page is at list position page * 3.
	/// </summary>
	private	int						page;								// Dore ka
	private	int						maxPage;							// Saidai page
	/// <summary>
	/// A count of the shown list (items or characters), not a last index. CalculateMaxPages sets
	/// it, and the preview handler uses it as an upper bound.
	/// </summary>
	private	int						maxItemIndex;
	/// <summary>
	/// ShowBuyItemDialogue sets it and the dialog's OnDecision handler reads it back, so only one
	/// purchase can be pending at a time.
	/// </summary>
	private	ShopItem				buyingItem;							// Koutai chu no kiru bugo
	/// <summary>
	/// Follows DialogBuyItem's OnActiveChange. While it is true, the item, page, category and
	/// filter handlers and the Escape key ignore input.
	/// </summary>
	private	bool					buyDialogueActive;					// Itemmu kau aidani akimasen kara (melnet kakushu)

	/// <summary>
	/// The target the camera eases toward in Update. Awake overwrites it with a blend of this value
	/// and camDefaultPos4x3.
	/// </summary>
	[SerializeField]
	private	Vector3					camDefaultPos	=	Vector3.zero;	// Kameryamo hoshin
	[SerializeField]
	private	Vector3					camDefaultPos4x3  = Vector3.zero;   // Kameryamo hoshin_4:3

	[SerializeField]
	private	Vector3					camDefaultRot	=	Vector3.zero;	// Kameryamo hoshin
	/// <summary>
	/// Multiplied by Time.deltaTime to give the lerp factor: at 5 and 60 fps each frame closes
	/// about 8% of the remaining distance.
	/// </summary>
	[SerializeField]
	private	float					cameraFlySpeed	=	5f;				// Kameryamo hoshin

	/// <summary>
	/// Holds every theme sold in the shop. The four lists below hold the same items split by
	/// themeType, with unowned entries before owned ones.
	/// </summary>
	private	List<ShopItem>			themesOnSale;						// Shohin no liste
	private	List<ShopItem>			themesOnSale_chara;					// Shohin no liste
	private	List<ShopItem>			themesOnSale_skies;					// Shohin no liste
	private	List<ShopItem>			themesOnSale_tiles;					// Shohin no liste
	private	List<ShopItem>			themesOnSale_sea;					// Shohin no liste
	/// <summary>
	/// Grows in the OnDecision handler when certain character themes are bought.
	/// </summary>
	private	List<e_Character>		availChara;							// Shibugami ni kaeru (kau) kanou na chara


	/// <summary>
	/// Keyed by character and built from listShopCharaInfo at the start of Awake, so AddDyes and
	/// AddEquipment can add to its lists. If a character appears twice in the list, its last entry
	/// is kept.
	/// </summary>
	private	Dictionary<e_Character, ShopCharacterInfo>	shopCharaInfo;	// Shohin no liste

	void Awake()
	{
		// aspectRatioProximity_16x9_4x3 is the lerp factor. At 0 the 16:9 position is kept, at 1
		// the 4:3 position is used, and values between blend the two.
		camDefaultPos = Vector3.Lerp(camDefaultPos, camDefaultPos4x3, Brivetia.Utilities.AspectRatioHelper.aspectRatioProximity_16x9_4x3);

		// Must be filled before AddDyes and AddEquipment run, because they index it by each item's
		// character and throw if that character has no entry.
		shopCharaInfo   = new Dictionary<e_Character, ShopCharacterInfo>();
		for (int i = listShopCharaInfo.Count, len = 0; len < i; ++len) {
			ShopCharacterInfo info	=	listShopCharaInfo[len];
			shopCharaInfo[info.chara]	=	info;
		}

		themesOnSale		=	new List<ShopItem>();
		themesOnSale_chara	=	new List<ShopItem>();
		themesOnSale_skies	=	new List<ShopItem>();
		themesOnSale_tiles	=	new List<ShopItem>();
		themesOnSale_sea	=	new List<ShopItem>();
		availChara			=	ShopTransactions.GetUnlockedCharacters();

		// AddDyes puts unowned shop dyes straight into each character's dyesOnSale. It collects
		// owned dyes here, keyed by character, so they can be appended later.
		Dictionary<e_Character, List<ShopItemDye>>	dyes		=	new Dictionary<e_Character, List<ShopItemDye>>();
		AddDyes(ItemManager.instance.chubbsDyes, dyes);
		AddDyes(ItemManager.instance.tempoDyes, dyes);
		AddDyes(ItemManager.instance.donutDyes, dyes);
		AddDyes(ItemManager.instance.noodlesDyes, dyes);

		Dictionary<e_Character, List<ShopItemEqp>>	equipments	=	new Dictionary<e_Character, List<ShopItemEqp>>();
		AddEquipment(ItemManager.instance.chubbsEqp, equipments);
		AddEquipment(ItemManager.instance.tempoEqp, equipments);
		AddEquipment(ItemManager.instance.donutEqp, equipments);
		AddEquipment(ItemManager.instance.noodlesEqp, equipments);


		// Themes get the same split: unowned ones go into the lists now, owned ones wait in
		// purhasedThemes. Themes are not sorted, so they keep the order of themeItems.
		int	themeNyumu		=	ItemManager.instance.themeItems.Length;
		List<ShopItemTheme>	purhasedThemes	=	new List<ShopItemTheme>();
		for (int i = 0; i < themeNyumu; ++i) {
			ShopItemTheme	itemInfoTheme	=	ItemManager.instance.themeItems[i];

			if (!itemInfoTheme.sellInShop) {
				continue;
			}

			if (ShopTransactions.IsOwned(itemInfoTheme)) {
				purhasedThemes.Add(itemInfoTheme);
				continue;
			}

			themesOnSale	.Add(itemInfoTheme);
			if (itemInfoTheme.themeType == ThemeType.Character) {
				themesOnSale_chara	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Sky) {
				themesOnSale_skies	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Block) {
				themesOnSale_tiles	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Floor) {
				themesOnSale_sea	.Add(itemInfoTheme);
			}
		}

		// Appends each character's owned equipment and dyes after the unowned ones, so bought
		// items end up last in every list. They keep the sortOrder applied in AddDyes and
		// AddEquipment.
		foreach(e_Character chara in shopCharaInfo.Keys) {
			ShopCharacterInfo	charaInfo	=	shopCharaInfo[chara];

			if (equipments.ContainsKey(charaInfo.chara)) {
				List<ShopItemEqp> charaEqp = equipments[charaInfo.chara];
				for (int i = charaEqp.Count, len = 0; len < i; ++len) {
					ShopItemEqp	eqp	=	charaEqp[len];
					charaInfo.eqpOnSale.Add(eqp);
					if (eqp.eqpType == EquipmentType.Head) {
						charaInfo.eqpOnSale_head.Add(eqp);
					} else if (eqp.eqpType == EquipmentType.Neck) {
						charaInfo.eqpOnSale_neck.Add(eqp);
					} else if (eqp.eqpType == EquipmentType.Body) {
						charaInfo.eqpOnSale_body.Add(eqp);
					} else if (eqp.eqpType == EquipmentType.Feet) {
						charaInfo.eqpOnSale_feet.Add(eqp);
					}
				}
			}

			if (dyes.ContainsKey(charaInfo.chara)) {
				List<ShopItemDye> charaDye = dyes[charaInfo.chara];
				for (int i = charaDye.Count, len = 0; len < i; ++len) {
					ShopItemDye	dye	=	charaDye[len];
					charaInfo.dyesOnSale.Add(dye);
				}
			}
		}

		// Owned themes go last, matching the equipment and dye order.
		for (int i = purhasedThemes.Count, len = 0; len < i; ++len) {
			ShopItemTheme itemInfoTheme		=	purhasedThemes[len];
			themesOnSale.Add(itemInfoTheme);
			if (itemInfoTheme.themeType == ThemeType.Character) {
				themesOnSale_chara	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Sky) {
				themesOnSale_skies	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Block) {
				themesOnSale_tiles	.Add(itemInfoTheme);
			} else if (itemInfoTheme.themeType == ThemeType.Floor) {
				themesOnSale_sea	.Add(itemInfoTheme);
			}
		}

		// Preview opens on release, and only for a selected character's equipment or dyes; themes
		// and the character grid have no preview.
		for (int i = 0; i < itemPreviewButtons.Length; ++i) {
			itemPreviewButtons[i].value	=	i;
			itemPreviewButtons[i].OnRelease	+=	delegate(SimpleButton target)
			{
				if (shopPreview.isShowing) {
					return;
				}

				if (buyDialogueActive || exiting || changingPage) {
					return;
				}

				if (selectingCharacter || ! GeneralUtilities.IsIn(activeCategory, ItemType.Dye, ItemType.Equipment)) {
					return;
				}

				AudioManager.Instance.PlayAudioClip(sfxUISelect);

				// Slot index plus three per page gives the list position, so slot 1 on page 2 is
				// item 7. With maxItemIndex 7 the last valid item is 6, so that release is
				// ignored.
				int index			=	(int) target.value;
				int itemInstanceNo	=	index + page * 3;
				if (maxItemIndex - 1 < itemInstanceNo) {
					return;
				}

				List<ShopItem>	itemsOnSale = GetItemsOnSale();
				shopPreview.Show(itemsOnSale[itemInstanceNo]);
			};
		}

		// In character-selection mode the buy buttons act as character pickers.
		for (int i = 0; i < itemBuyButtons.Length; ++i) {
			itemBuyButtons[i].value	=	i;
			itemBuyButtons[i].OnPress	+=	delegate(SimpleButton target)
			{
				if (shopPreview.isShowing) {
					return;
				}

				if (buyDialogueActive || exiting || changingPage) {
					return;
				}

				AudioManager.Instance.PlayAudioClip(sfxUISelect);

				int	index			=	(int) target.value;
				int	itemInstanceNo	=	index + page * 3;
				if (selectingCharacter) {
					// ChangePage(page) makes page - offset zero, so the chosen character's items
					// open on page 0.
					selectedCharacter	=	availChara[itemInstanceNo];
					selectingCharacter	=	false;
					StartCoroutine(ChangePage(page));
				} else {
					List<ShopItem>	itemsOnSale = GetItemsOnSale();

					ShopItem item		= itemsOnSale[itemInstanceNo];
					// The dialog opens only for items CanBuy accepts; any other press just plays
					// the select sound.
					if (ShopTransactions.CanBuy(item)) {
						ShowBuyItemDialogue(itemsOnSale[itemInstanceNo]);
						fabian.SelectItem();
					}
				}

			};
		}

		// On pay, the item is bought and the current page is redrawn from ShopTransactions'
		// current answers, and the coin text is refreshed. The item keeps its list position, since
		// only Awake moves owned items to the end.
		dlgBuyItem.OnDecision	+=	delegate(bool pay) {
			if (pay) {
				fabian.BuyItem();
				ShopTransactions.BuyItem(buyingItem);
				ShowPage(page);
				UpdateCoinsText();
				AudioManager.Instance.PlayAudioClip(sfxBuy);

				// Buying the Character theme with itemIndex 2 or 3 adds Donut or Noodles to
				// availChara, so the character grid shows them without a reload.
				if (buyingItem.itemType == ItemType.Theme) {
					ShopItemTheme	themeInfo	=	(ShopItemTheme) buyingItem;
					if (themeInfo.themeType == ThemeType.Character) {
						if (themeInfo.itemIndex == 2) {
							availChara.Add(e_Character.Donut);
						} if (themeInfo.itemIndex == 3) {
							availChara.Add(e_Character.Noodles);
						}
					};
				}
			} else {
				AudioManager.Instance.PlayAudioClip(sfxNoBuy);
			}
			// Hides the dialog whichever choice was made.
			dlgBuyItem.Hide();
		};

		// Keeps buyDialogueActive in step with the dialog, so the guarded handlers stay idle while
		// it is open.
		dlgBuyItem.OnActiveChange	+=	delegate(bool active) {
			buyDialogueActive	= active;
		};

		// Only an open preview or an exit in progress blocks this button; it does not check
		// buyDialogueActive or changingPage.
		btnMenu.onClick.AddListener(delegate() {
			if (shopPreview.isShowing || exiting) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxMenu);
			StartCoroutine(Exit());
		});

		// Returns to the character grid with the All equipment filter. Both sub-menus are hidden
		// here, and GetItemsOnSale shows the right one again once items are listed. Because
		// ChangePage(page) is called, the list restarts at page 0.
		btnEqps.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType		=	EquipmentType.None;
			activeCategory		=	ItemType.Equipment;
			selectingCharacter	=	true;
			tfmEqpMenu.gameObject.SetActive(false);
			tfmThemesMenu.gameObject.SetActive(false);
			StartCoroutine(ChangePage(page));
		};

		// Dyes have no sub-filter, so only the category and the character grid are set.
		btnDyes.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeCategory		=	ItemType.Dye;
			selectingCharacter	=	true;
			tfmEqpMenu.gameObject.SetActive(false);
			tfmThemesMenu.gameObject.SetActive(false);
			StartCoroutine(ChangePage(page));
		};

		// Themes are shared by all characters, so this skips the character grid and lists themes
		// directly under the All filter.
		btnThemes.OnPress		+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType		=	ThemeType.None;

			activeCategory		=	ItemType.Theme;
			selectingCharacter	=	false;
			tfmEqpMenu.gameObject.SetActive(false);
			tfmThemesMenu.gameObject.SetActive(false);
			StartCoroutine(ChangePage(page));
		};

		// Any non-stationary touch keeps Fabian awake; OnDestroy removes this handler.
		Brivetia.Inputs.TouchHelper.instance.OnTouchUpdate	+=	HandleOnTouchUpdate;

		// Left passes +1, which ChangePage subtracts from page, so it moves back a page; Right
		// passes -1 to move forward. Either result goes through GeneralUtilities.Wrap with bounds
		// 0 and maxPage - 1.
		btnLeft.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			StartCoroutine(ChangePage(1));
		};

		btnRight.OnPress		+=	delegate(SimpleButton target)
		{
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			StartCoroutine(ChangePage(-1));
		};

		// Equipment filter buttons only change activeEquipType. ChangePage(page) then recounts
		// pages for the filtered list and returns to page 0.
		btnEqpAll.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType = EquipmentType.None;
			StartCoroutine(ChangePage(page));
		};

		btnEqpHead.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType = EquipmentType.Head;
			StartCoroutine(ChangePage(page));
		};

		btnEqpNeck.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType = EquipmentType.Neck;
			StartCoroutine(ChangePage(page));
		};

		btnEqpBody.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType = EquipmentType.Body;
			StartCoroutine(ChangePage(page));
		};

		btnEqpFeet.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeEquipType = EquipmentType.Feet;
			StartCoroutine(ChangePage(page));
		};

		// Stays hidden until GetItemsOnSale shows it for the Equipment category.
		tfmEqpMenu.gameObject.SetActive(false);

		// Theme filters work like the equipment ones, choosing which theme list GetItemsOnSale
		// returns.
		btnThemesAll.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType = ThemeType.None;
			StartCoroutine(ChangePage(page));
		};

		btnThemesChara.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType = ThemeType.Character;
			StartCoroutine(ChangePage(page));
		};

		btnThemesSkies.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType = ThemeType.Sky;
			StartCoroutine(ChangePage(page));
		};

		btnThemesTiles.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType = ThemeType.Block;
			StartCoroutine(ChangePage(page));
		};

		btnThemesSea.OnPress			+=	delegate(SimpleButton target) {
			if (shopPreview.isShowing) {
				return;
			}

			if (buyDialogueActive || exiting || changingPage) {
				return;
			}

			AudioManager.Instance.PlayAudioClip(sfxUISelect);

			activeThemeType = ThemeType.Floor;
			StartCoroutine(ChangePage(page));
		};

		tfmThemesMenu.gameObject.SetActive(false);

		// The first view is the Equipment character grid on page 0, with maxPage taken from
		// availChara.
		CalculateMaxPages();

		UpdateCoinsText();

		// The menu button stays hidden for the two seconds WaitForWelcome waits.
		btnMenu.gameObject.SetActive(false);
		StartCoroutine(WaitForWelcome());

		ShowPage(0);
		ShowLeftRightButtons();
	}

	void Update()
	{
		// Eases the camera toward its target each frame; it moves a fixed fraction of the
		// remaining distance, so it slows as it gets closer.
		mainCamera.transform.position		 = Vector3.Lerp(mainCamera.transform.position, camDefaultPos, Time.deltaTime * cameraFlySpeed);
		// Rotation is lerped through Euler angles, which Unity reports in the 0 to 360 range. A
		// negative target angle, such as -10, is therefore approached from 350 the long way round.
		mainCamera.transform.rotation		 = Quaternion.Euler(Vector3.Lerp(mainCamera.transform.rotation.eulerAngles, camDefaultRot, Time.deltaTime * cameraFlySpeed));

		// Escape acts like the menu button, but it also waits for the load screen and the buy
		// dialog.
		if (LoadScreen.IsBusy == false && !exiting && !shopPreview.isShowing && !buyDialogueActive) {
			if (cInput.GetButtonDown("Escape")) {
				AudioManager.Instance.PlayAudioClip(sfxMenu);
				StartCoroutine(Exit());
				return;
			}
		}
	}

	/// <summary>
	/// Sorts a copy of the array by ascending sortOrder; List.Sort is not stable, so items with
	/// equal sortOrder may come out in any order. Unsold dyes are dropped, unowned ones go into
	/// shopCharaInfo, and owned ones go into dyesInInventory for Awake to append.
	/// </summary>
	void AddDyes(ShopItemDye[] dyes, Dictionary<e_Character, List<ShopItemDye>>	dyesInInventory) {
		List<ShopItemDye>	dyeList	=	new List<ShopItemDye>(dyes);
		dyeList.Sort(delegate(ShopItemDye a, ShopItemDye b) {
			if (a.sortOrder < b.sortOrder) {
				return -1;
			} else if (b.sortOrder < a.sortOrder) {
				return 1;
			} else {
				return 0;
			}
		});
		for (int i = dyeList.Count, len = 0; len < i; ++len) {
			ShopItemDye	dye	=	dyeList[len];

			if (!dye.sellInShop) {
				continue;
			}

			if (ShopTransactions.IsOwned(dye)) {
				if (dyesInInventory.ContainsKey(dye.character)) {
					dyesInInventory[dye.character].Add(dye);
				} else {
					dyesInInventory.Add(dye.character, new List<ShopItemDye>(){dye});
				}
				continue;
			}

			shopCharaInfo[dye.character].dyesOnSale.Add(dye);
		}
	}

	/// <summary>
	/// Works like AddDyes for equipment, and also files each unowned item under its head, neck,
	/// body or feet list. Items with any other eqpType appear only in eqpOnSale.
	/// </summary>
	void AddEquipment(ShopItemEqp[] list, Dictionary<e_Character, List<ShopItemEqp>> eqpInInventory) {
		List<ShopItemEqp>	eqpList	=	new List<ShopItemEqp>(list);
		eqpList.Sort(delegate(ShopItemEqp a, ShopItemEqp b) {
			if (a.sortOrder < b.sortOrder) {
				return -1;
			} else if (b.sortOrder < a.sortOrder) {
				return 1;
			} else {
				return 0;
			}
		} );
		for (int i = eqpList.Count, len = 0; len < i; ++len) {
			ShopItemEqp	eqp	=	eqpList[len];

			if (!eqp.sellInShop) {
				continue;
			}

			if (ShopTransactions.IsOwned(eqp)) {
				if (eqpInInventory.ContainsKey(eqp.character)) {
					eqpInInventory[eqp.character].Add(eqp);
				} else {
					eqpInInventory.Add(eqp.character, new List<ShopItemEqp>(){eqp});
				}
				continue;
			}

			ShopCharacterInfo charaInfo = shopCharaInfo[eqp.character];
			charaInfo.eqpOnSale.Add(eqp);
			if (eqp.eqpType == EquipmentType.Head) {
				charaInfo.eqpOnSale_head.Add(eqp);
			} else if (eqp.eqpType == EquipmentType.Neck) {
				charaInfo.eqpOnSale_neck.Add(eqp);
			} else if (eqp.eqpType == EquipmentType.Body) {
				charaInfo.eqpOnSale_body.Add(eqp);
			} else if (eqp.eqpType == EquipmentType.Feet) {
				charaInfo.eqpOnSale_feet.Add(eqp);
			}


		}


	}


	/// <summary>
	/// Removes the touch handler that Awake added.
	/// </summary>
	void OnDestroy()
	{
		if (Brivetia.Inputs.TouchHelper.hasInstance) {
			Brivetia.Inputs.TouchHelper.instance.OnTouchUpdate	-=	HandleOnTouchUpdate;
		}
	}

	/// <summary>
	/// Any touch phase other than Stationary counts as activity for Fabian.
	/// </summary>
	void HandleOnTouchUpdate(int fingerId, Brivetia.Inputs.GestureData data)
	{
		if (data.lastTouch.phase != TouchPhase.Stationary)
		{
			fabian.KeepAwake();
		}
	}

	/// <summary>
	/// Resets all five equipment filter labels to white, then marks the active filter yellow.
	/// GetItemsOnSale calls this on every redraw.
	/// </summary>
	void UpdateEqpSubMenuTextColors () {
		btnEqpAll .GetComponent<TextMesh> ().color =	Color.white;
		btnEqpHead.GetComponent<TextMesh> ().color =	Color.white;
		btnEqpNeck.GetComponent<TextMesh> ().color =	Color.white;
		btnEqpBody.GetComponent<TextMesh> ().color =	Color.white;
		btnEqpFeet.GetComponent<TextMesh> ().color =	Color.white;

		if (activeEquipType == EquipmentType.None) {
			btnEqpAll.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeEquipType == EquipmentType.Head) {
			btnEqpHead.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeEquipType == EquipmentType.Neck) {
			btnEqpNeck.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeEquipType == EquipmentType.Body) {
			btnEqpBody.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeEquipType == EquipmentType.Feet) {
			btnEqpFeet.GetComponent<TextMesh> ().color =	Color.yellow;
		}
	}

	/// <summary>
	/// Same pattern as UpdateEqpSubMenuTextColors, applied to the theme filter labels.
	/// </summary>
	void UpdateThemesSubMenuTextColors () {
		btnThemesAll .GetComponent<TextMesh> ().color =	Color.white;
		btnThemesChara.GetComponent<TextMesh> ().color =	Color.white;
		btnThemesSkies.GetComponent<TextMesh> ().color =	Color.white;
		btnThemesTiles.GetComponent<TextMesh> ().color =	Color.white;
		btnThemesSea .GetComponent<TextMesh> ().color =	Color.white;

		if (activeThemeType == ThemeType.None) {
			btnThemesAll.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeThemeType == ThemeType.Character) {
			btnThemesChara.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeThemeType == ThemeType.Sky) {
			btnThemesSkies.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeThemeType == ThemeType.Block) {
			btnThemesTiles.GetComponent<TextMesh> ().color =	Color.yellow;
		} else if (activeThemeType == ThemeType.Floor) {
			btnThemesSea.GetComponent<TextMesh> ().color =	Color.yellow;
		}
	}

	IEnumerator WaitForWelcome()
	{
		yield return new WaitForSeconds(2);
		btnMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sets exiting before the two-second wait, so handlers and Update ignore input until Level
	/// Select loads.
	/// </summary>
	IEnumerator Exit()
	{
		fabian.Exit();
		exiting	=	true;
		yield return new WaitForSeconds(2f);
		LoadScreen.Instance.LoadLevel("Level Select", false);
	}

	/// <summary>
	/// Stores the item for the OnDecision handler before the dialog opens.
	/// </summary>
	void ShowBuyItemDialogue(ShopItem itemInfo)
	{
		buyingItem			= itemInfo;
		dlgBuyItem.Show(itemInfo, buyingItem.name);
	}

	/// <summary>
	/// Animates a page turn and redraws. The arrows stay hidden and changingPage stays set for
	/// about 1.21 seconds of waits. A positive offset steps right and plays ShopClipMoveRight; zero
	/// or negative steps left. The new page is page - offset: offset 1 goes back, -1 goes forward,
	/// and passing the current page gives 0.
	/// </summary>
	IEnumerator ChangePage(int offset)
	{
		btnLeft.gameObject.SetActive(false);
		btnRight.gameObject.SetActive(false);
		changingPage		= true;

		if (offset > 0) {
			fabian.StepRight();
		} else {
			fabian.StepLeft();
		}

		yield return new WaitForSeconds(0.2f);

		if (offset > 0) {
			clipAnimator.Play("ShopClipMoveRight");
		} else {
			clipAnimator.Play("ShopClipMove");
		}

		yield return new WaitForSeconds(0.5f);

		// Recounted here because the category, filter or character may have changed before this
		// coroutine started.
		CalculateMaxPages();

		// An empty list gives maxPage 0, so page falls back to 0 and ShowPage clears every slot.
		if (maxPage < 1) {
			page	=	0;
		} else {
			page	=	GeneralUtilities.Wrap(page - offset, 0, maxPage - 1);
		}
		ShowPage(page);
		// The arrows return only when there is more than one page, while input stays locked for
		// another 0.51 seconds.
		ShowLeftRightButtons();

		yield return new WaitForSeconds(.51f);
		changingPage		= false;
	}

	void ShowLeftRightButtons()
	{
		btnLeft.gameObject.SetActive(maxPage > 1);
		btnRight.gameObject.SetActive(maxPage > 1);
	}

	/// <summary>
	/// Sets maxItemIndex to the size of the list ShowPage will draw, and maxPage to ceil(count /
	/// 3): 7 items give 3 pages, 6 give 2, and 0 give 0. If no branch matches, maxItemIndex keeps
	/// its previous value.
	/// </summary>
	void CalculateMaxPages()
	{
		if (selectingCharacter) {
			maxItemIndex	=	availChara.Count;
		} else if (activeCategory == ItemType.Equipment) {
			if (activeEquipType == EquipmentType.None) {
				maxItemIndex	=	shopCharaInfo[selectedCharacter].eqpOnSale.Count;
			} else if (activeEquipType == EquipmentType.Head) {
				maxItemIndex	=	shopCharaInfo[selectedCharacter].eqpOnSale_head.Count;
			} else if (activeEquipType == EquipmentType.Neck) {
				maxItemIndex	=	shopCharaInfo[selectedCharacter].eqpOnSale_neck.Count;
			} else if (activeEquipType == EquipmentType.Body) {
				maxItemIndex	=	shopCharaInfo[selectedCharacter].eqpOnSale_body.Count;
			} else if (activeEquipType == EquipmentType.Feet) {
				maxItemIndex	=	shopCharaInfo[selectedCharacter].eqpOnSale_feet.Count;
			}
		} else if (activeCategory == ItemType.Dye) {
			maxItemIndex	=	shopCharaInfo[selectedCharacter].dyesOnSale.Count;
		} else if (activeCategory == ItemType.Theme) {
			if (activeThemeType == ThemeType.None) {
				maxItemIndex	=	themesOnSale.Count;
			} else if (activeThemeType == ThemeType.Character) {
				maxItemIndex	=	themesOnSale_chara.Count;
			} else if (activeThemeType == ThemeType.Sky) {
				maxItemIndex	=	themesOnSale_skies.Count;
			} else if (activeThemeType == ThemeType.Block) {
				maxItemIndex	=	themesOnSale_tiles.Count;
			} else if (activeThemeType == ThemeType.Floor) {
				maxItemIndex	=	themesOnSale_sea.Count;
			}
		}
		maxPage	=	Mathf.CeilToInt(maxItemIndex / 3f);
	}

	/// <summary>
	/// Fills the three slots for the given page; the parameter hides the field of the same name. In
	/// the character grid each slot shows an unlocked character with the View sprite. Otherwise
	/// each slot shows an item's description, icon, price, note and buy button.
	/// </summary>
	void ShowPage(int page)
	{
		// The character grid applies only to Equipment and Dye, since the Themes button clears
		// selectingCharacter.
		if (selectingCharacter && GeneralUtilities.IsIn(activeCategory, ItemType.Equipment, ItemType.Dye)) {
			for (int n = 0; n < 3; ++n) {
				int	instanceNo	=	n + page * 3;
				itemCoinUI[n].gameObject.SetActive(false);
				itemTextNotes[n].text = string.Empty;
				sprMagnify[n].enabled	=	false;
				if (instanceNo >= availChara.Count) {
					itemTexts[n].SetText(string.Empty);
					itemIconRenderers[n].material.mainTexture	=	null;
					itemIconRenderers[n].gameObject.SetActive(false);
					itemCoinsTexts[n].text = string.Empty;
					itemBuyButtons[n].gameObject.SetActive(false);
				} else {
					e_Character chara	=	availChara[instanceNo];
					itemTexts[n].SetText("View " + chara.ToString() + (activeCategory == ItemType.Equipment ? " Equipment" : " Dyes"));
					itemIconRenderers[n].material.mainTexture	=	GetCharaIcon(chara);
					itemIconRenderers[n].gameObject.SetActive(true);
					itemBuyButtons[n].gameObject.SetActive(true);
					itemBuyButtons[n].GetComponent<SpriteRenderer>().sprite		=	sprBtnView;
				}
			}
		} else {
			// Besides returning the list, GetItemsOnSale recolors the filter labels and shows the
			// matching sub-menu.
			List<ShopItem>	itemsOnSale = GetItemsOnSale();
			int itemCount = itemsOnSale.Count;

			for (int n = 0; n < 3; ++n) {
				int	instanceNo	=	n + page * 3;

				if (instanceNo >= itemCount) {
					itemTexts[n].SetText(string.Empty);
					itemIconRenderers[n].gameObject.SetActive(false);
					itemIconRenderers[n].material.mainTexture	=	null;
					itemCoinUI[n].gameObject.SetActive(false);
					itemCoinsTexts[n].text = string.Empty;
					itemTextNotes[n].text = string.Empty;
					itemBuyButtons[n].gameObject.SetActive(false);
					sprMagnify[n].enabled	=	false;
				} else {
					// The magnifier shows only for equipment and dyes, the same cases in which the
					// preview handler accepts a release.
					if (GeneralUtilities.IsIn(activeCategory, ItemType.Dye, ItemType.Equipment)) {
						sprMagnify[n].enabled	=	true;
					} else {
						sprMagnify[n].enabled	=	false;
					}

					ShopItem	shopItem	=	itemsOnSale[instanceNo];
					itemTexts[n].SetText(shopItem.description);
					itemIconRenderers[n].gameObject.SetActive(true);
					itemIconRenderers[n].material.mainTexture	=	shopItem.icon;
					itemCoinUI[n].gameObject.SetActive(true);
					itemCoinsTexts[n].text = shopItem.price.ToString();
					// The buy button hides when CanBuy rejects the item.
					itemBuyButtons[n].gameObject.SetActive(ShopTransactions.CanBuy(shopItem));
					itemBuyButtons[n].GetComponent<SpriteRenderer>().sprite		=	sprBtnBuy;
					// Ownership is checked before price, so an owned item reads Purchased even if
					// it is unaffordable. Price is compared with Statistics.GetScore, the same
					// balance UpdateCoinsText shows.
					if (ShopTransactions.IsOwned(shopItem)) {
						itemTextNotes[n].text	=	"Purchased";
					} else if (shopItem.price > Statistics.GetScore()) {
						itemTextNotes[n].text	=	"Not enough coins";
					} else {
						itemTextNotes[n].text	=	string.Empty;
					}
				}

			}
		}
	}

	/// <summary>
	/// Returns the stored list itself, not a copy, or null when no branch matches. It also recolors
	/// the filter labels and shows the equipment or themes sub-menu.
	/// </summary>
	List<ShopItem> GetItemsOnSale()
	{
		List<ShopItem>	itemsOnSale = null;

		if (activeCategory == ItemType.Equipment) {
			UpdateEqpSubMenuTextColors();
			if (activeEquipType == EquipmentType.None) {
				itemsOnSale	=	shopCharaInfo[selectedCharacter].eqpOnSale;
			} else if (activeEquipType == EquipmentType.Head) {
				itemsOnSale	=	shopCharaInfo[selectedCharacter].eqpOnSale_head;
			} else if (activeEquipType == EquipmentType.Neck) {
				itemsOnSale	=	shopCharaInfo[selectedCharacter].eqpOnSale_neck;
			} else if (activeEquipType == EquipmentType.Body) {
				itemsOnSale	=	shopCharaInfo[selectedCharacter].eqpOnSale_body;
			} else if (activeEquipType == EquipmentType.Feet) {
				itemsOnSale	=	shopCharaInfo[selectedCharacter].eqpOnSale_feet;
			}
			tfmEqpMenu.gameObject.SetActive(true);
		} else if (activeCategory == ItemType.Dye) {
			itemsOnSale	=	shopCharaInfo[selectedCharacter].dyesOnSale;
		} else if (activeCategory == ItemType.Theme) {
			UpdateThemesSubMenuTextColors();
			if (activeThemeType == ThemeType.None) {
				itemsOnSale	=	themesOnSale;
			} else if (activeThemeType == ThemeType.Character) {
				itemsOnSale	=	themesOnSale_chara;
			} else if (activeThemeType == ThemeType.Sky) {
				itemsOnSale	=	themesOnSale_skies;
			} else if (activeThemeType == ThemeType.Block) {
				itemsOnSale	=	themesOnSale_tiles;
			} else if (activeThemeType == ThemeType.Floor) {
				itemsOnSale	=	themesOnSale_sea;
			}
			tfmThemesMenu.gameObject.SetActive(true);
		}

		return itemsOnSale;
	}

	/// <summary>
	/// Shows Statistics.GetScore, the balance ShowPage compares prices against.
	/// </summary>
	void UpdateCoinsText()
	{
		txtCoins.text = Statistics.GetScore().ToString();
	}

	/// <summary>
	/// Searches listShopCharaInfo in order and returns the first match's icon. For a character with
	/// no entry it returns null, and the slot icon is left without a texture.
	/// </summary>
	Texture2D GetCharaIcon(e_Character chara)
	{
		for (int ev = listShopCharaInfo.Count, n = 0; n < ev; n++) {
			ShopCharacterInfo info	=	listShopCharaInfo[n];
			if (info.chara == chara) {
				return info.icon;
			}
		}

		return null;
	}
}
