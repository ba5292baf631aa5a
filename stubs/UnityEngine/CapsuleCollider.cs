// Stand-in for the Unity engine: CapsuleCollider, an upright capsule of a local centre, radius and height.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;

		internal override Bounds WorldBounds() { return Box(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius)); }
	}
}
