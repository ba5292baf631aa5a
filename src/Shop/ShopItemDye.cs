/*
 * Shop item that recolors one character with normal and blink textures.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemDye : ShopItem
{
	[HideInInspector] public e_Character character;

	public Texture dyeTexture;
	public Texture dyeTextureBlink;
}
