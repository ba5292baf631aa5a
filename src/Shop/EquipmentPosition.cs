/// <summary>
/// The goat's joint a piece of equipment is attached to (see EquipToCharacter).
/// </summary>
public enum EquipmentPosition
{
	/// <summary>
	/// Zero is 0, so an unset EquipmentPosition field reads as Zero.
	/// </summary>
	Zero,
	Head,
	Neck_1,
	Neck_2,
	Body_1,
	Body_2,
	Feet,
}
