/*
 * Holds the inspector-assigned dye, equipment and theme item arrays.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour
{
	public ShopItemDye[] dyes;
	public ShopItemEqp[] equipment;
	public ShopItemTheme[] themes;
}
