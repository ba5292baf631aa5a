// Stand-in for the Unity engine: SpriteRenderer, the renderer of a 2D sprite.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}
}
