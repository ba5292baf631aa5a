// Stand-in for the Unity engine: ColorBlock, the tints of a Selectable.
namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
	}
}
