// Stand-in for the Unity engine: ContactPoint, along which normal two colliders touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		/// <summary>
		/// Only the normal is kept; Unity's ContactPoint also gives point, otherCollider and
		/// thisCollider.
		/// </summary>
		public Vector3 normal { get; internal set; }
	}
}
