// Stand-in for the Unity engine: Collision, what OnCollisionEnter/Stay/Exit tell a script about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		internal Collision(Collider other, ContactPoint contact) { collider = other; contacts = new[] { contact }; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get; private set; }
	}
}
