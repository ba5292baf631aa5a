using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds equipment which will be available in the shop for each character
/// </summary>
[Serializable]
public class ShopCharacterInfo
{
	/// <summary>
	/// Serialized with the asset: the character and its icon.
	/// </summary>
	public e_Character chara;
	public Texture2D icon;
	/// <summary>
	/// The NonSerialized lists are not stored with the asset. They start empty on each load and are
	/// filled at runtime.
	/// </summary>
	[NonSerialized] public List<ShopItem> eqpOnSale = new List<ShopItem> ();
	[NonSerialized] public List<ShopItem> dyesOnSale = new List<ShopItem> ();

	[NonSerialized] public List<ShopItem> eqpOnSale_head = new List<ShopItem> ();
	[NonSerialized] public List<ShopItem> eqpOnSale_neck = new List<ShopItem> ();
	[NonSerialized] public List<ShopItem> eqpOnSale_body = new List<ShopItem> ();
	[NonSerialized] public List<ShopItem> eqpOnSale_feet = new List<ShopItem> ();
}
