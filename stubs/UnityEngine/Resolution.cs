// Stand-in for the Unity engine: a screen Resolution (Screen.resolutions).
namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height;
	}
}
