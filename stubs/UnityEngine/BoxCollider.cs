// Stand-in for the Unity engine: BoxCollider, a box of a local centre and size.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds() { return Box(center, size); }
	}
}
