/*
 * Keeps shop ownership as boolean flags in PlayerPrefs and spends the score held by Statistics.
 * Each flag key joins the item's kind with its itemIndex, plus the character for equipment and
 * dyes or the theme type for themes. BuyItem, IsOwned and IsCharacterUnlocked must build identical
 * keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles buying and locking of items
/// </summary>
public class ShopTransactions : MonoBehaviour
{
	#region Static Methods
	public static void BuyItem (ShopItem item)
	{
		if (!CanBuy(item)) {
			return;
		}

		// Unlock item
		if (item is ShopItemEqp) {
			var itemEqp = (ShopItemEqp) item;
			// For example, equipment index 3 for Tempo writes "Tempo_eqp_3_bought". The flag is
			// set before the price is taken.
			PlayerPrefsX.SetBool (itemEqp.character.ToString () + "_eqp_" + itemEqp.itemIndex + "_bought", true);
		
		} else if (item is ShopItemDye) {
			var itemDye = (ShopItemDye) item;
			PlayerPrefsX.SetBool(itemDye.character + "_dye_" + itemDye.itemIndex + "_bought", true);
		
		} else if (item is ShopItemTheme) {
			var itemTheme = (ShopItemTheme) item;
			PlayerPrefsX.SetBool("theme_" + itemTheme.themeType + "_" + item.itemIndex + "_bought", true);
		}

		// Substract score
		Statistics.SubtractFromScore (item.price);
	}

	public static bool CanBuy (ShopItem item)
	{
		if (IsOwned(item)) {
            return false;
		}
		// A score exactly equal to the price is enough to buy.
		if (Statistics.GetScore() < item.price) {
			return false;
		}
		return true;
	}

	public static bool IsOwned (ShopItem item)
	{
        if (item.defaultAvail) {
            return true;
		}

		// Collectible unlocking needs a non-empty array, and every sticker in it must be
		// collected. An empty array falls through to the purchase flags.
		if (item.unlockByCollectibles != null &&
			item.unlockByCollectibles.Length > 0 &&
			System.Array.TrueForAll (item.unlockByCollectibles, c => PlayerPrefsX.GetBool (c.name + "Sticker Collected"))) {
			return true;
		}
		
		if (item is ShopItemEqp) {
			var itemEqp = (ShopItemEqp)item;
			return PlayerPrefsX.GetBool(itemEqp.character + "_eqp_" + itemEqp.itemIndex + "_bought", false);
		
		} else if (item is ShopItemDye) {
			var itemDye = (ShopItemDye)item;
			return PlayerPrefsX.GetBool(itemDye.character + "_dye_" + itemDye.itemIndex + "_bought", false);
		
		} else if (item is ShopItemTheme) {
			var itemTheme = (ShopItemTheme) item;
			return PlayerPrefsX.GetBool("theme_" + itemTheme.themeType + "_" + item.itemIndex + "_bought", false);
		}
		return false;
	}

	public static bool IsCharacterUnlocked (e_Character chara)
	{
		// This reads the same key a Character theme item writes when its itemIndex equals the
		// enum's integer value. Chubbs and Tempo skip this check in GetUnlockedCharacters.
		return PlayerPrefsX.GetBool("theme_" + ThemeType.Character + "_" + (int)chara + "_bought", false);
	}

	public static List<e_Character> GetUnlockedCharacters ()
	{
		var unlocked = new List<e_Character>();
		unlocked.Add(e_Character.Chubbs);
		unlocked.Add(e_Character.Tempo);
		if (IsCharacterUnlocked(e_Character.Donut)) {
			unlocked.Add(e_Character.Donut);
		}
		if (IsCharacterUnlocked(e_Character.Noodles)) {
			unlocked.Add(e_Character.Noodles);
		}
		return unlocked;
	}
	#endregion
}
