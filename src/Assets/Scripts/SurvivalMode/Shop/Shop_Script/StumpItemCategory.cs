/// <summary>
/// The wardrobe's item categories (see ItemManager.GetAvailableItems).
/// </summary>
public enum StumpItemCategory
{
	/// <summary>
	/// No member has an explicit value, so reordering renumbers them all.
	/// </summary>
	Dye,
	Head,
	Neck,
	Body,
	Feet,
}
