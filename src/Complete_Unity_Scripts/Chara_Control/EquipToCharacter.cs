using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brivetia.Utilities;

/// <summary>
/// Spawns equipment prefabs onto the character's bones and tracks each piece's transforms and
/// animations. Chosen indices are saved in PlayerPrefs unless isPreview is set.
/// </summary>
public class EquipToCharacter : MonoBehaviour
{
	#region Variables

	public GameObject Actor;
	[SerializeField] private Transform HeadBone;
	[SerializeField] private Transform NeckBone;
	[SerializeField] private Transform NeckBone2;
	[SerializeField] private Transform BodyBone;
	[SerializeField] private Transform BodyBone2;
	[SerializeField] private Transform FootBoneFL;
	[SerializeField] private Transform FootBoneFR;
	[SerializeField] private Transform FootBoneBL;
	[SerializeField] private Transform FootBoneBR;

	private const string ANIM_IDLE = "anim_IDLE";

	public int headEquipmentIndex { get; private set; }
	public int neckEquipmentIndex { get; private set; }
	public int bodyEquipmentIndex { get; private set; }
	public int feetEquipmentIndex { get; private set; }
	public int dyeIndex { get; private set; }
	
	private ShopItemDye currentDyeUsed;

	private List<EquipInfoComponentsTag> _equipped = new List<EquipInfoComponentsTag>();
	private string _charaName;
	private e_Character _chara;
	
	public CapsuleCollider characterCollider;
	private Vector3 _colliderCenterDefault;
	private float _equipmentElevation = 0.0f;

	private Renderer _charaRenderer;

	public bool isPreview = false;
	#endregion

	void Awake()
	{
		//Store some values
		_colliderCenterDefault = characterCollider.center;

		// Instantiated copies carry a "(Clone)" suffix. Stripping it gives spawned and scene
		// instances the same PlayerPrefs keys and the same character lookup.
		_charaName = gameObject.name.Replace("(Clone)", string.Empty);

		// A name matching none of these cases leaves _chara at the enum's default value.
		switch(_charaName)
		{
		case "Chubbs":
			_chara = e_Character.Chubbs;
			break;
		case "Tempo":
			_chara = e_Character.Tempo;
			break;
		case "Donut":
			_chara = e_Character.Donut;
			break;
		case "Noodles":
			_chara = e_Character.Noodles;
			break;
		}

		//load the character's equipment
		if(!isPreview)
		{
			// Keys are the character name, the equipment type and " Equipment". Index 0 is the
			// default when nothing is stored, and every removal writes 0 back.
			headEquipmentIndex = PlayerPrefs.GetInt(_charaName + EquipmentType.Head + " Equipment", 0);
			neckEquipmentIndex = PlayerPrefs.GetInt(_charaName + EquipmentType.Neck + " Equipment", 0);
			bodyEquipmentIndex = PlayerPrefs.GetInt(_charaName + EquipmentType.Body + " Equipment", 0);
			feetEquipmentIndex = PlayerPrefs.GetInt(_charaName + EquipmentType.Feet + " Equipment", 0);
			dyeIndex = PlayerPrefs.GetInt(_charaName + "Dye", 0);
			
			LoadAll();
		}
		
		// Blink reads this field, so it is set before the coroutine starts.
		_charaRenderer = Actor.GetComponent<Renderer>();
		
		StartCoroutine(Blink());
	}
	
	#region Loading of Equipment
	/// <summary>
	/// Every 2 to 7 seconds this shows the dye's blink texture for 0.2 to 0.3 seconds, then the
	/// normal dye texture. With no dye it just waits again.
	/// </summary>
	private IEnumerator Blink()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(2.0f, 7.0f));
			if(currentDyeUsed == null)
				continue;
			if(currentDyeUsed.dyeTextureBlink != null)
				_charaRenderer.material.mainTexture = currentDyeUsed.dyeTextureBlink;
			yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
			_charaRenderer.material.mainTexture = currentDyeUsed.dyeTexture;
		}//while
	}//Blink

	//Loads the specific piece of equipment from file
	private void LoadHeadEquipment()
	{
		ShopItemEqp eqp = ItemManager.instance.FindEquipment(_chara, EquipmentType.Head, headEquipmentIndex);
		Equip(eqp);
	}//LoadHeadEquipment
	
	private void LoadNeckEquipment()
	{
		ShopItemEqp eqp = ItemManager.instance.FindEquipment(_chara, EquipmentType.Neck, neckEquipmentIndex);
		Equip(eqp);
	}//LoadNeckEquipment
	
	private void LoadBodyEquipment()
	{
		ShopItemEqp eqp = ItemManager.instance.FindEquipment(_chara, EquipmentType.Body, bodyEquipmentIndex);
		Equip(eqp);
	}//LoadBodyEquipment

	private void LoadFeetEquipment()
	{
		ShopItemEqp eqp = ItemManager.instance.FindEquipment(_chara, EquipmentType.Feet, feetEquipmentIndex);
		Equip(eqp);
	}//LoadFeetEquipment

	private void LoadDye()
	{
		currentDyeUsed = ItemManager.instance.FindDye(_chara, dyeIndex);
		
		if(currentDyeUsed != null)
		{
			Actor.renderer.material.mainTexture = currentDyeUsed.dyeTexture;
		}
	}
	
	private void LoadAll()
	{
		LoadHeadEquipment();
		LoadNeckEquipment();
		LoadBodyEquipment();
		LoadFeetEquipment();
		LoadDye();
	}
	
	#endregion //Loading of Equipment
	
	/// <summary>
	/// In preview the dye changes only on screen and nothing is saved.
	/// </summary>
	public void SwitchDye(int skinIndex)
	{
		if(!isPreview)
			PlayerPrefs.SetInt(_charaName + "Dye", skinIndex);

		dyeIndex = skinIndex;

		LoadDye();
	}
	
	/// <summary>
	/// A null item, or one without a model, is ignored. Otherwise this replaces any piece of the
	/// same type, adds the item's elevation and parents the model to the bone its joint names.
	/// </summary>
	public void Equip(ShopItemEqp eqp)
	{
		if(eqp == null || eqp.model == null)
			return;

		Transform model = Instantiate(eqp.model, Vector3.zero, Quaternion.identity) as Transform;

		// The character is put into idle frame 0 before the model is attached, so the model is
		// parented to the bones in rest pose.
		ResetCharaAnimation();

		// This writes 0 to the slot's PlayerPrefs key, so the new index has to be saved after it.
		RemoveEquipmentByType(eqp.eqpType); //remove duplicate gear
		
		//save the character's gear
		if(!isPreview)
			PlayerPrefs.SetInt(_charaName + eqp.eqpType + " Equipment", eqp.itemIndex);


		Transform[] equippedObjects = null;
		Animation[] animations = null;

		// The old piece's elevation has already been subtracted. Replacing 0.2 with 0.5 therefore
		// leaves 0.5, not 0.7.
		_equipmentElevation += eqp.elevation;
		UpdateColliderCenter();

		model.rotation = transform.rotation;
		model.localScale = transform.localScale;
		
		switch(eqp.joint)
		{
		case EquipmentPosition.Zero:
			model.parent = transform;
			
			equippedObjects = new Transform[]{model};
			animations = model.GetComponentsInChildren<Animation>();
			break;
			
		case EquipmentPosition.Head:
			model.parent = HeadBone;
			
			equippedObjects = new Transform[]{model};
			animations = model.GetComponentsInChildren<Animation>();
			break;
			
		case EquipmentPosition.Neck_1:
			equippedObjects = new Transform[]{model};
			model.parent = NeckBone;
			animations = model.GetComponentsInChildren<Animation>();
			
			break;
			
		case EquipmentPosition.Neck_2:
			equippedObjects = new Transform[]{model};
			model.parent = NeckBone2;
			animations = model.GetComponentsInChildren<Animation>();
			
			break;
		case EquipmentPosition.Body_1:
			equippedObjects = new Transform[]{model};
			model.parent = BodyBone;
			animations = model.GetComponentsInChildren<Animation>();
			
			break;
			
		case EquipmentPosition.Body_2:
			equippedObjects = new Transform[]{model};
			model.parent = BodyBone2;
			animations = model.GetComponentsInChildren<Animation>();
			break;
		
		case EquipmentPosition.Feet:
			
			List<Animation> animationsListFeet = new List<Animation>();
			
			// Feet use four copies of the one model, one per foot bone. The copies are made before
			// parenting, so each starts with the model's rotation and scale.
			Transform legFR = (Transform)Instantiate(model);
			Transform legBL = (Transform)Instantiate(model);
			Transform legBR = (Transform)Instantiate(model);
			
			model.parent = FootBoneFL;
			legFR.parent = FootBoneFR;
			legBL.parent = FootBoneBL;
			legBR.parent = FootBoneBR;
			
			// The right-hand copies (FR, BR) are mirrored by negating their local X scale. The
			// original model's position is zeroed after the switch.
			legFR.localPosition = Vector3.zero;
			legFR.localScale = new Vector3(-1.0f * legFR.localScale.x, legFR.localScale.y, legFR.localScale.z);
			
			legBL.localPosition = Vector3.zero;
			legBR.localPosition = Vector3.zero;
			
			legBR.localScale = new Vector3(-1.0f * legBR.localScale.x, legBR.localScale.y, legBR.localScale.z);
			
			//set the rendering of all the legs to be in the same rendering layer as the character
			legFR.gameObject.SetLayerRecursively(gameObject.layer);
			legBL.gameObject.SetLayerRecursively(gameObject.layer);
			legBR.gameObject.SetLayerRecursively(gameObject.layer);

			animationsListFeet.AddRange(model.GetComponentsInChildren<Animation>());
			animationsListFeet.AddRange(legFR.GetComponentsInChildren<Animation>());
			animationsListFeet.AddRange(legBL.GetComponentsInChildren<Animation>());
			animationsListFeet.AddRange(legBR.GetComponentsInChildren<Animation>());
			
			// All four legs are stored so that removal destroys every one of them.
			equippedObjects = new Transform[]{model, legFR, legBL, legBR};
			animations = animationsListFeet.ToArray();

			break;
		}

		// This is set after parenting, so the model sits at its bone's origin. For feet it applies
		// to the front-left leg.
		model.localPosition = Vector3.zero;
		
		//set the rendering of the new Equipment to be the same as the character model
		model.gameObject.SetLayerRecursively(gameObject.layer);

		_equipped.Add(new EquipInfoComponentsTag(eqp, equippedObjects, animations));
	}//Equip

	/// <summary>
	/// Returns the clip of the first tag matching the state, or null if none matches.
	/// </summary>
	string FindClipName(List<CharacterAnimationTag> animationTags, PlayerController.e_State state)
	{
		int length = animationTags.Count;
		for (int i = 0; i < length; i++)
		{
			CharacterAnimationTag animTag = animationTags[i];
			if(animTag.state == state)
				return animTag.clipName;
		}//for each animationTag

		return null;
	}//FindClipName

	/// <summary>
	/// Items not flagged as animated, or with no clip for this state, keep whatever they are
	/// playing.
	/// </summary>
	public void PlayEquipmentAnimations(PlayerController.e_State state)
	{
		int equipCount = _equipped.Count;
		for (int i = 0; i < equipCount; i++)
		{
			EquipInfoComponentsTag eq = _equipped[i];
			if(!eq.equipInfo.animated)
				continue;

			string clipName = FindClipName(eq.equipInfo.animationTags, state);
			if(clipName != null)
			{
				//play the new animation on the equipment transforms
				for (int j = 0; j < eq.animations.Length; j++)
				{
					eq.animations[j].CrossFade(clipName);
				}//for each animation (there will only be multiple animations on boots)
			}
		}//foeach item that is equipped
	}//PlayEquipmentAnimations

	/// <summary>
	/// Play followed by Sample applies idle frame 0 immediately. If nothing was playing before,
	/// Stop holds that pose without resuming playback.
	/// </summary>
	void ResetCharaAnimation()
	{
		//if we were to remove all the gear in the middle of it's animation it can cause the gear to remain shifted, this sets the animation back to idle so the gear is in the proper placemenet.
		Animation charaAnim = gameObject.GetComponentInChildren<Animation>();
		if(charaAnim == null)
			return;
		
		bool wasPlaying = charaAnim.isPlaying;
		charaAnim.Play(ANIM_IDLE);
		charaAnim[ANIM_IDLE].normalizedTime = 0.0f;
		charaAnim.Sample();
		
		if(!wasPlaying)
			charaAnim.Stop();
	}//ResetCharaAnimation

	/// <summary>
	/// Removes every entry of this type, not just the first one. Unless previewing, the saved slot
	/// is also reset to 0.
	/// </summary>
	public void RemoveEquipmentByType(EquipmentType type)
	{
		if(!isPreview)
			PlayerPrefs.SetInt(_charaName + type + " Equipment", 0); //reset the equip
		
		//loop through all the equipped objects
		int length = _equipped.Count;
		for (int i = 0; i < length; i++)
		{
			EquipInfoComponentsTag eq = _equipped[i];
			if(eq.equipInfo.eqpType == type)
			{
				//if the equipinfo matches the type we are trying to remove, destroy all the parts of it and remove it from the characters equipped list
				for (int j = 0; j < eq.transforms.Length; j++)
				{
					Destroy(eq.transforms[j].gameObject);
				}//foeach part of the equipment
				
				_equipmentElevation -= eq.equipInfo.elevation;

				_equipped.RemoveAt(i);
				// Stepping i and length back after RemoveAt keeps the entry that shifted into slot
				// i from being skipped.
				i--;
				length--;
			}//if the equipment type is type we are trying to remove
		}//for each equipped piece
		
		UpdateColliderCenter();
	}//RemoveEquipmentByType
	
	public void ResetDye()
	{
		SwitchDye(0); //DYE_None
	}
	
	public void RemoveAllEquipmentAndDye()
	{
		RemoveAllEquipment();
		ResetDye();
	}

	/// <summary>
	/// The list is cleared once after the loop, so plain index iteration is enough here.
	/// </summary>
	public void RemoveAllEquipment()
	{
		if(_equipped == null)
			return;
		
		//reset the equips
		if(!isPreview)
		{
			PlayerPrefs.SetInt(_charaName + EquipmentType.Body + " Equipment", 0);
			PlayerPrefs.SetInt(_charaName + EquipmentType.Neck + " Equipment", 0);
			PlayerPrefs.SetInt(_charaName + EquipmentType.Head + " Equipment", 0);
			PlayerPrefs.SetInt(_charaName + EquipmentType.Feet + " Equipment", 0);
		}
		
		//loop through all the equipped objects
		int length = _equipped.Count;
		for (int i = 0; i < length; i++)
		{
			EquipInfoComponentsTag eq = _equipped[i];
			//destroy all the parts of each piece of equipment
			for (int j = 0; j < eq.transforms.Length; j++)
			{
				Destroy(eq.transforms[j].gameObject);
			}//foeach part of the equipment
			
			_equipmentElevation -= eq.equipInfo.elevation;
		}//for each piece of equipment
		
		UpdateColliderCenter();
		_equipped.Clear();
	}//RemoveAllEquipment
	
	/// <summary>
	/// Items are matched by character, type and item index, not by reference. Another instance of
	/// the same item therefore counts as equipped.
	/// </summary>
	public bool IsEquipped(ShopItemEqp eqp)
	{	//loop through all the equipped objects
		int length = _equipped.Count;
		for (int i = 0; i < length; i++)
		{
			EquipInfoComponentsTag eq = _equipped[i];
			if(eq.equipInfo.character == eqp.character && eq.equipInfo.eqpType == eqp.eqpType && eq.equipInfo.itemIndex == eqp.itemIndex)
			{
				return true;
			}
		}//for each equipped piece
		
		return false;
	}//IsEquipped
	
	/// <summary>
	/// Center y is the default y minus the total elevation: a default of 1.0 with elevation 0.3
	/// gives 0.7.
	/// </summary>
	public void UpdateColliderCenter()
	{
		//move the collider up
		characterCollider.center = _colliderCenterDefault.Y(_colliderCenterDefault.y - _equipmentElevation);
	}
	
	#region Structs
	/// <summary>
	/// One entry per equipped item: its shop data, every spawned transform (four for feet) and
	/// every Animation found under them.
	/// </summary>
	protected struct EquipInfoComponentsTag
	{
		public ShopItemEqp equipInfo;
		public Transform[] transforms;
		public Animation[] animations;
		public EquipInfoComponentsTag(ShopItemEqp equipInfo, Transform[] transforms, Animation[] animations)
		{
			this.equipInfo = equipInfo;
			this.transforms = transforms;
			this.animations = animations;
		}//EquipInfoComponentsTag
	}
	
	#endregion
}//EquipToCharacter
