/*
 * Base data for anything sold in the shop. The subclass decides the item's kind, and itemType
 * reports Equipment, Dye, Theme or Invalid by checking the runtime type.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItem
{
	public Texture2D icon
	{
		get
		{
			// Loaded from Resources on every read, not cached.
			return Resources.Load<Texture2D> (this.iconPath);
		}
	}
	public ItemType itemType
	{
		get
		{
			if (this is ShopItemEqp) {
				return ItemType.Equipment;
			} else if (this is ShopItemDye) {
				return ItemType.Dye;
			} else if (this is ShopItemTheme) {
				return ItemType.Theme;
			} else {
				return ItemType.Invalid;
			}
		}
	}

	public string name;

	/// <summary>
	/// Unique identifier for the item. May not be unique across different item subtypes. 
	/// </summary>
	[Tooltip ("Unique identifier for the item. May not be unique across different item subtypes. ")]
	public int itemIndex;

	public int sortOrder;

	public bool defaultAvail;

	public bool sellInShop;

	public int price;

	public GameObject[] unlockByCollectibles;

	[Multiline (3)]
	public string iconPath;

	[Multiline (3)]
	public string description;
}
