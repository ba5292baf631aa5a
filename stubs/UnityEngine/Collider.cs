// Stand-in for the Unity engine: Collider, the shape physics queries and trigger/collision messages use (as its world box).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// World-space axis-aligned box around the shape.
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return Box(Vector3.zero, Vector3.one); }

		// The box of a local centre and size, through the transform's position, rotation and scale.
		internal Bounds Box(Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}

		internal bool live { get { return enabled && !destroyed && gameObject.live; } }

		// The Rigidbody on this object or its nearest parent that has one.
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return live && Physics.Hit(this, ray, 0f, maxDistance, ref hitInfo);
		}
	}
}
