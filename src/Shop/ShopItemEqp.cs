/*
 * Shop item worn by one character at a joint. Its model is loaded from Resources by modelPath on
 * each read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopItemEqp : ShopItem
{
	public Transform model
	{
		get
		{
			return Resources.Load<Transform> (this.modelPath);
		}
	}

	public EquipmentType eqpType;
	public EquipmentPosition joint;

	[HideInInspector] public e_Character character;

	public bool animated;
	public List<CharacterAnimationTag> animationTags;

	[Multiline (3)]
	public string modelPath;

	public float elevation;
}
