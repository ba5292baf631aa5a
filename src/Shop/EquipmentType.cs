/// <summary>
/// Where a piece of equipment is worn; a goat wears one of each. The names are part of save keys.
/// </summary>
public enum EquipmentType
{
	None,
	Head,
	Neck,
	Body,
	Feet,
}
