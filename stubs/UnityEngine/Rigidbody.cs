// Stand-in for the Unity engine: Rigidbody, a body's velocity and forces; nothing is simulated (no gravity, no integration).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		const float Mass = 1f;

		public Vector3 velocity = Vector3.zero;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void MovePosition(Vector3 position) { transform.position = position; }

		// The velocity change the force gives over one physics step, as in Unity.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity = velocity + force * (Time.fixedDeltaTime / Mass); break;
				case ForceMode.Acceleration: velocity = velocity + force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity = velocity + force / Mass; break;
				default: velocity = velocity + force; break;
			}
		}
	}
}
