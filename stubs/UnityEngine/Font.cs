// Stand-in for the Unity engine: Font, with the glyph metrics of its characters (hosts set them).
namespace UnityEngine
{
	public sealed class Font : Object
	{
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
	}
}
