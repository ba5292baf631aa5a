// Stand-in for the Unity engine: uGUI Image, a sprite on the canvas.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}
}
