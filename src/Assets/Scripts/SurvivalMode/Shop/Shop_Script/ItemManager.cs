/*
 * Holds the shop catalogue of dyes, equipment and theme items as one ScriptableObject asset loaded
 * from Resources. The static getter loads it on first use and runs SetCharacters, so each dye and
 * equipment item carries the character of the array it sits in, which the Find methods then match
 * on. The listing methods filter those arrays and keep only what ShopTransactions reports as
 * owned, while GetCollectibleUnlockedItem checks sticker flags in player prefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager : ScriptableObject
{
	static ItemManager _instance;
	public static ItemManager instance
	{
		get
		{
			// If the asset is missing, SetCharacters returns null, _instance stays null and the
			// load is retried on every later access.
			if(_instance == null)
				_instance = SetCharacters(Resources.Load<ItemManager>("ItemManager"));
			
			return _instance;
		}
	}
	
	// each dye's and equipment's goat is the one whose array holds it
	static ItemManager SetCharacters(ItemManager m)
	{
		if (m == null) return null;
		// These three arrays are parallel: index i of dyes and eqps is the list for charas[i], so
		// reordering one without the others tags items with the wrong character.
		ShopItemDye[][] dyes = { m.tempoDyes, m.chubbsDyes, m.donutDyes, m.noodlesDyes };
		ShopItemEqp[][] eqps = { m.tempoEqp, m.chubbsEqp, m.donutEqp, m.noodlesEqp };
		e_Character[] charas = { e_Character.Tempo, e_Character.Chubbs, e_Character.Donut, e_Character.Noodles };
		for (int i = 0; i < charas.Length; i++)
		{
			// Null arrays are skipped, so an unassigned list does not stop the others being
			// tagged.
			if (dyes[i] != null) foreach (ShopItemDye d in dyes[i]) d.character = charas[i];
			if (eqps[i] != null) foreach (ShopItemEqp e in eqps[i]) e.character = charas[i];
		}
		return m;
	}
	
	[Header("Dyes")]
	public ShopItemDye[] tempoDyes;
	public ShopItemDye[] chubbsDyes;
	public ShopItemDye[] donutDyes;
	public ShopItemDye[] noodlesDyes;

	[Header("Equipment")]
	public ShopItemEqp[] tempoEqp;
	public ShopItemEqp[] chubbsEqp;
	public ShopItemEqp[] donutEqp;
	public ShopItemEqp[] noodlesEqp;
	
	[Header("Theme Items")]
	public ShopItemTheme[] themeItems;
	
	public ShopItemEqp FindEquipment(e_Character chara, EquipmentType eqpType, int itemIndex)
	{
		ShopItemEqp[] eqpList = null;
		// Choosing the array by character and then comparing eqp.character as well relies on
		// SetCharacters having tagged the items; an unlisted character returns null at once.
		switch (chara)
		{
			case e_Character.Chubbs: eqpList = chubbsEqp; break;
			case e_Character.Tempo: eqpList = tempoEqp; break;
			case e_Character.Donut: eqpList = donutEqp; break;
			case e_Character.Noodles: eqpList = noodlesEqp; break;
			
			default: return null;
		}
		
		for (int i = 0; i < eqpList.Length; i++)
		{
			ShopItemEqp eqp = eqpList[i];
			// A match needs all three keys; the first such entry in array order wins.
			if (eqp.character == chara && eqp.eqpType == eqpType && eqp.itemIndex == itemIndex)
				return eqp;
		}
		
		return null; // should not reach here under normal cases
	}
	
	public ShopItemDye FindDye(e_Character chara, int dyeIndex)
	{
		ShopItemDye[] dyeList = null;
		switch (chara)
		{
			case e_Character.Chubbs: dyeList = chubbsDyes; break;
			case e_Character.Tempo: dyeList = tempoDyes; break;
			case e_Character.Donut: dyeList = donutDyes; break;
			case e_Character.Noodles: dyeList = noodlesDyes; break;
			
			default: return null;
		}
		
		for (int i = 0; i < dyeList.Length; i++)
		{
			ShopItemDye d = dyeList[i];
			// Dyes are keyed only by character and itemIndex, e.g. FindDye(Donut, 2) returns the
			// first entry in donutDyes whose itemIndex is 2.
			if (d.character == chara && d.itemIndex == dyeIndex)
				return d;
		}
		
		return null; // should not reach here under normal cases
	}
	
	public List<ShopItemTheme> GetAvailableThemes(ThemeType themeType)
	{
		List<ShopItemTheme> themes = new List<ShopItemTheme>();
		
		for (int i = 0; i < themeItems.Length; i++)
		{
			ShopItemTheme theme = themeItems[i];
			if (theme.themeType != themeType)
				continue;
			
			if (ShopTransactions.IsOwned(theme))
			{
				themes.Add(theme);
				continue;
			}
			
			// unlocked with tokens -- this is checked by buying process
		}
		
		return themes;
	}
	
	public List<ShopItem> GetAvailableItems(e_Character chara, StumpItemCategory category)
	{
		List<ShopItem> items = new List<ShopItem>();
		if (category == StumpItemCategory.Dye)
		{
			ShopItem[] dyeList = null;
			if (chara == e_Character.Chubbs) dyeList = chubbsDyes;
			else if (chara == e_Character.Tempo) dyeList = tempoDyes;
			else if (chara == e_Character.Donut) dyeList = donutDyes;
			else if (chara == e_Character.Noodles) dyeList = noodlesDyes;
			
			// A character without a matching array yields an empty list rather than null.
			if (dyeList == null) return items;
			
			for (int i = 0; i < dyeList.Length; i++)
			{
				if (ShopTransactions.IsOwned(dyeList[i]))
					items.Add(dyeList[i]);
				
				// unlocked with tokens -- this is checked by buying process
			}
		}
		else // cloth
		{
			ShopItemEqp[] eqpList = null;
			if (chara == e_Character.Chubbs) eqpList = chubbsEqp;
			else if (chara == e_Character.Tempo) eqpList = tempoEqp;
			else if (chara == e_Character.Donut) eqpList = donutEqp;
			else if (chara == e_Character.Noodles) eqpList = noodlesEqp;
			
			if (eqpList == null) return items;
			
			for (int i = 0; i < eqpList.Length; i++)
			{
				ShopItemEqp eqp = eqpList[i];
				// Each check rejects items only when the category is one of the four slots, so a
				// category outside Dye, Body, Neck, Head and Feet applies no slot filter and
				// returns every owned item of the character.
				if (category == StumpItemCategory.Body && eqp.eqpType != EquipmentType.Body)
					continue;
				
				if (category == StumpItemCategory.Neck && eqp.eqpType != EquipmentType.Neck)
					continue;
				
				if (category == StumpItemCategory.Head && eqp.eqpType != EquipmentType.Head)
					continue;
				
				if (category == StumpItemCategory.Feet && eqp.eqpType != EquipmentType.Feet)
					continue;
				
				if (ShopTransactions.IsOwned(eqpList[i]))
					items.Add(eqpList[i]);
				
				// unlocked with tokens -- this is checked by buying process
			}
		}
		
		return items;
	}
	
	public List<ShopItem> GetCollectibleUnlockedItem(string name)
	{
		List<ShopItem> items = new List<ShopItem>();
		// Equipment, then dyes, then themes are scanned, which is also the order of the result.
		List<ShopItem[]> allItems = new List<ShopItem[]>();
		allItems.Add(tempoEqp);
		allItems.Add(chubbsEqp);
		allItems.Add(donutEqp);
		allItems.Add(noodlesEqp);
		
		allItems.Add(tempoDyes);
		allItems.Add(chubbsDyes);
		allItems.Add(donutDyes);
		allItems.Add(noodlesDyes);
		
		allItems.Add(themeItems);
		
		int len = allItems.Count;
		for (int i = 0; i < len; i++)
		{
			foreach (ShopItem item in allItems[i])
			{
				if (item.unlockByCollectibles == null || item.unlockByCollectibles.Length == 0)
					continue; // not a collectible unlocked item
				
				bool hasName = false, allCollected = true;
				// Example: an item needing stickers A and B, called with name "A", is added only
				// when both "ASticker Collected" and "BSticker Collected" are true; if B is
				// missing the loop breaks and the item is skipped although A matched.
				for (int j = 0; j < item.unlockByCollectibles.Length; j++)
				{
					string objName = item.unlockByCollectibles[j].name;
					if (!PlayerPrefsX.GetBool(objName + "Sticker Collected", false))
					{
						// one of the items is not yet collected, can't unlock this item
						allCollected = false;
						break;
					}
					
					if (objName == name)
						hasName = true;
				}
				
				// if sticker name exists on this item AND all collectibles are collected
				if (allCollected && hasName)
					items.Add(item);
			}
		}
		
		return items;
	}
}
