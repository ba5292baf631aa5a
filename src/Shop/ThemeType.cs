/// <summary>
/// What a ShopItemTheme changes; the names are part of save keys.
/// </summary>
public enum ThemeType
{
	None,
	Character,
	Sky,
	Block,
	Floor,
	Main,
}
