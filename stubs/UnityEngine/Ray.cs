// Stand-in for the Unity engine: the Ray value type (origin and normalised direction).
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }

		public Vector3 direction { get { return m_Direction; } }
	}
}
