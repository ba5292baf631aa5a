/// <summary>
/// Sky themes. The names form resource paths; the ints are the sky theme items' itemIndex and the saved
/// survival choice, 0 (Morning) the default.
/// </summary>
public enum e_SkyType
{
	Morning = 0,
	Morning2 = 1,
	Morning3 = 2,
	Evening = 3,
	Evening2 = 4,
	Night = 5,
	Cave = 6,
	Ice = 7,
}
