// Stand-in for the Unity engine: Physics, ray and sphere casts against colliders' boxes, and the trigger/collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);	// all but "Ignore Raycast"

		static HashSet<(Collider, Collider)> s_Triggers = new HashSet<(Collider, Collider)>(), s_Contacts = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, 0f, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(new Ray(origin, direction), 0f, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(ray, radius, out hitInfo, maxDistance, layerMask);
		}

		// The nearest hit among enabled colliders of live objects on the mask's layers.
		static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h = new RaycastHit();
				if (Hit(c, ray, radius, maxDistance, ref h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			}
			return any;
		}

		// A ray (grown by radius for a sphere) against the collider's box; a ray that starts inside does not hit it, as in Unity.
		internal static bool Hit(Collider c, Ray ray, float radius, float maxDistance, ref RaycastHit hit)
		{
			Bounds b = c.bounds;
			b.extents = b.extents + Vector3.one * radius;
			float d;
			if (!b.IntersectRay(ray, out d) || d < 0f || d > maxDistance) return false;
			hit.collider = c;
			hit.distance = d;
			return true;
		}

		static List<Collider> Live()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Host.SceneObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider && ((Collider)c).live) all.Add((Collider)c);
			return all;
		}

		// Each frame: OnTrigger* between overlapping colliders where one is a trigger, OnCollision* between solid ones
		// (touching counts); either way one of the two must have a Rigidbody (on itself or a parent).
		internal static void Step()
		{
			List<Collider> all = Live();
			HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(), contacts = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (a.gameObject == b.gameObject || ra == null && rb == null || ra == rb) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					(a.isTrigger || b.isTrigger ? triggers : contacts).Add((a, b));
				}
			foreach (var p in triggers) Trigger(p, s_Triggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in s_Triggers) if (!triggers.Contains(p) && p.Item1.live && p.Item2.live) Trigger(p, "OnTriggerExit");
			foreach (var p in contacts) Collide(p, s_Contacts.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter");
			foreach (var p in s_Contacts) if (!contacts.Contains(p) && p.Item1.live && p.Item2.live) Collide(p, "OnCollisionExit");
			s_Triggers = triggers;
			s_Contacts = contacts;
		}

		static void Trigger((Collider, Collider) p, string message)
		{
			Send(p.Item1, message, p.Item2);
			Send(p.Item2, message, p.Item1);
		}

		static void Collide((Collider, Collider) p, string message)
		{
			Send(p.Item1, message, new Collision(p.Item2, Contact(p.Item1, p.Item2)));
			Send(p.Item2, message, new Collision(p.Item1, Contact(p.Item2, p.Item1)));
		}

		// Along the axis of least penetration, pointing at the receiver.
		static ContactPoint Contact(Collider receiver, Collider other)
		{
			Bounds a = receiver.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max), o = hi - lo, d = a.center - b.center;
			Vector3 n = o.x <= o.y && o.x <= o.z ? new Vector3(d.x >= 0f ? 1f : -1f, 0f, 0f)
				: o.y <= o.z ? new Vector3(0f, d.y >= 0f ? 1f : -1f, 0f) : new Vector3(0f, 0f, d.z >= 0f ? 1f : -1f);
			return new ContactPoint { normal = n };
		}

		// To the collider's object and to its Rigidbody's object when that is another one; scripts get it enabled or not, as in Unity.
		static void Send(Collider c, string message, object arg)
		{
			c.gameObject.SendMessage(message, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, arg);
		}

		internal static void Reset()
		{
			s_Triggers.Clear();
			s_Contacts.Clear();
		}
	}
}
