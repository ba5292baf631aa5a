using System;
using UnityEngine;

namespace Brivetia.Animation
{
	/// <summary>
	/// Robert Penner's easing equations: b is the start value, c the change, t the time elapsed and d the duration.
	/// </summary>
	public static class Easing
	{
		public delegate float FloatEaseDelegate(float start, float change, float time, float duration);

		public static float linearTween(float b, float c, float t, float d)
		{
			return c * t / d + b;
		}

		public static float easeOutQuad(float b, float c, float t, float d)
		{
			t /= d;
			return -c * t * (t - 2) + b;
		}

		public static float easeOutQuart(float b, float c, float t, float d)
		{
			t = t / d - 1;
			return -c * (t * t * t * t - 1) + b;
		}

		public static float easeOutExpo(float b, float c, float t, float d)
		{
			return (t == d) ? b + c : c * (-(float)Math.Pow(2, -10 * t / d) + 1) + b;
		}

		/// <summary>
		/// Eases each component of a vector with the given equation.
		/// </summary>
		public static Vector3 VectorEase(FloatEaseDelegate ease, Vector3 start, Vector3 change, float t, float d)
		{
			return new Vector3(ease(start.x, change.x, t, d), ease(start.y, change.y, t, d), ease(start.z, change.z, t, d));
		}
	}
}
