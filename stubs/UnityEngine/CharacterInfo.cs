// Stand-in for the Unity engine: CharacterInfo, one glyph of a Font (Unity 4 fields).
namespace UnityEngine
{
	public struct CharacterInfo
	{
		public int index;	// the character's code
		public float width;	// its advance
	}
}
