// Stand-in for the Unity engine: TextMesh, 3D text drawn with a font.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1f;
	}
}
