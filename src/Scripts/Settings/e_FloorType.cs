/// <summary>
/// Floor themes under the track. The names form resource paths; the ints are the floor theme items'
/// itemIndex and the saved survival choice, 0 (Water) the default.
/// </summary>
public enum e_FloorType
{
	Water = 0,
	Lava = 1,
	Sand = 2,
	Ice = 3,
}
