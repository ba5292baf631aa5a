/*
 * Shows a rotatable, frozen copy of one goat character wearing a single shop item, either an
 * equipment piece or a dye. Show hides every cached preview, then fetches or builds that item's
 * character through GetCharacter, strips its gear and applies only this item. Each character is
 * built once and kept in _characters for reuse. Hide and the close button turn off the whole
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Brivetia.UI;
using Brivetia.Utilities;
using Brivetia.Managers;

/// <summary>
/// Displays a preview of what a character will look like if the player is to buy a particular item from the shop.
/// </summary>
public class ShopPreviewUI : MonoBehaviour 
{
	[SerializeField] private SimpleButton btnClose;

	[SerializeField] private AudioClip _sfxClose;

	private Dictionary<e_Character, EquipToCharacter> _characters;

	private EquipToCharacter _currentChara;
	
	#region Properties
	public bool isShowing { get; private set; }
	#endregion Properties

	#region Unity Messages
	private void Awake ()
	{
		this._characters = new Dictionary<e_Character, EquipToCharacter>();
		// The close sound plays here, so Hide is told not to play its own default sound as well.
		this.btnClose.OnPress += delegate(SimpleButton target) 
		{ 
			AudioManager.Instance.PlayAudioClip(_sfxClose);
			this.Hide(playSound: false); 
		};

		// Awake runs when the object is first activated. If Show is what activated it, isShowing
		// is already true, so the panel stays visible instead of being hidden at once.
		if (!this.isShowing) {
			this.Hide(playSound: false);
		}
	}

	void Update ()
	{
		if (this.isShowing && cInput.GetButtonDown("Escape")) {
			this.Hide();
		}
	}
	#endregion Unity Messages

	#region Methods
	public void Show (ShopItem item)
	{
		this.isShowing = true;
		this.gameObject.SetActive(true);

		// Only the character picked below is turned back on. Theme or invalid items therefore
		// leave no character visible.
		this.HideCharacters();

		if (item.itemType == ItemType.Equipment) {
			var eqp = (ShopItemEqp) item;
			var chara = eqp.character;
			this._currentChara = GetCharacter(chara);
			// Stripping first makes the preview show this one item alone, not whatever the cached
			// instance wore last time.
			this._currentChara.RemoveAllEquipmentAndDye();
			this._currentChara.Equip(eqp);

		} else if (item.itemType == ItemType.Dye) {
			var dye = (ShopItemDye) item;
			var chara = dye.character;
			this._currentChara = GetCharacter(chara);
			this._currentChara.RemoveAllEquipmentAndDye();
			this._currentChara.SwitchDye(dye.itemIndex);
		}
		
	}

	EquipToCharacter GetCharacter (e_Character charaName)
	{
		EquipToCharacter ret = null;
		if (!this._characters.TryGetValue(charaName, out ret)) {
			// If character hasn't been initialised, create and configure it
			ret = (EquipToCharacter) Instantiate(Resources.Load<EquipToCharacter>("Prefabs/Characters/Goats/" + charaName));
			ret.transform.parent = transform;
			ret.transform.localPosition = Vector3.zero;
			ret.gameObject.SetLayerRecursively(5);
			ret.rigidbody.isKinematic = true;
			ret.transform.localScale = 0.1666f * Vector3.one;
			ret.transform.localRotation = Quaternion.Euler(new Vector3(0, 210, 0));
			ret.isPreview = true;
			var rotation = ret.gameObject.AddComponent<RotateWithMouse>();
			rotation.cubeThing = rotation.transform;
			this._characters.Add(charaName, ret);

			// Set idle pose
			var anim = ret.GetComponentInChildren<Animation>();
			// Sampling at normalized time 0 freezes the model on the clip's first frame before the
			// Animation component is disabled.
			anim[anim.clip.name].normalizedTime = 0;
			anim.Sample();
			ret.GetComponentInChildren<Animation>().enabled = false;
			ret.GetComponentInChildren<PlayerController>().enabled = false;
			Destroy(ret.GetComponentInChildren<ParticleSystem>());
		} else {
			// A cached instance was turned off by HideCharacters, so it only needs reactivating.
			ret.gameObject.SetActive(true);
		}
		return ret;
	}

	public void Hide (bool playSound = true)
	{
		if (playSound) {
			AudioManager.Instance.PlayAudioClip(Resources.Load<AudioClip>("Audio/SFX/Wrong"));
		}
			
		this.isShowing = false;
		this.gameObject.SetActive(false);
	}

	public void HideCharacters ()
	{
		foreach (var chara in this._characters.Values) {
			chara.gameObject.SetActive(false);
		}
	}
	#endregion
}
