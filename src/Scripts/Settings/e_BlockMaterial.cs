/// <summary>
/// Block themes. The names form resource paths ("Dust{name}", "Starting Platform_{name}"); the ints are the
/// block theme items' itemIndex and the saved survival choice, 0 (Wood) the default.
/// </summary>
public enum e_BlockMaterial
{
	Wood = 0,
	Stone = 1,
}
