// Stand-in for the Unity engine: Rigidbody, a body's velocity and forces; nothing is simulated (no gravity, no integration).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } }

		public void MovePosition(Vector3 position) { transform.position = position; }

		// ForceMode.VelocityChange (the game's only mode): the force is added to the velocity as it is.
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
	}
}
