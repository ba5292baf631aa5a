// Stand-in for the Unity engine: uGUI RawImage, a texture on the canvas.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
