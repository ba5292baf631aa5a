// Stand-in for the Unity engine: Light, with the layers it lights.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public int cullingMask { get; set; } = -1;
	}
}
