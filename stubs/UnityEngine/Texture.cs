// Stand-in for the Unity engine: Texture, the base of image assets.
namespace UnityEngine
{
	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; protected set; }
		public int height { get; protected set; }
	}
}
