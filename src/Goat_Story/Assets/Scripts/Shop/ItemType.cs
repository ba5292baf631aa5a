/// <summary>
/// Kind of a ShopItem (see ShopItem.itemType).
/// </summary>
public enum ItemType
{
	Invalid,
	Equipment,
	Dye,
	Theme,
}
