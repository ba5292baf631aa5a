// Stand-in for the Unity engine: the axis-aligned Bounds box.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }

		// Touching boxes intersect.
		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, oa = o.min, ob = o.max;
			return a.x <= ob.x && b.x >= oa.x && a.y <= ob.y && b.y >= oa.y && a.z <= ob.z && b.z >= oa.z;
		}

		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }

		// Slab test; distance is where the ray enters the box, negative when the ray starts inside.
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			bool hit = Slab(o.x, d.x, a.x, b.x, ref t0, ref t1) && Slab(o.y, d.y, a.y, b.y, ref t0, ref t1)
				&& Slab(o.z, d.z, a.z, b.z, ref t0, ref t1) && t1 >= 0f;
			distance = hit ? t0 : 0f;
			return hit;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-8f) return o >= lo && o <= hi;
			float ta = (lo - o) / d, tb = (hi - o) / d;
			t0 = Math.Max(t0, Math.Min(ta, tb));
			t1 = Math.Min(t1, Math.Max(ta, tb));
			return t0 <= t1;
		}
	}
}
