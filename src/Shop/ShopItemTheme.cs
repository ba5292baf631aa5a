/*
 * Theme item whose purchase key combines themeType with itemIndex.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemTheme : ShopItem
{
	public ThemeType themeType;

	public string shortName;
}
