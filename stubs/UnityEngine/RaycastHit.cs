// Stand-in for the Unity engine: the RaycastHit result that the physics stand-in fills in.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}
}
