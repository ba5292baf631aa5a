using System.Collections.Generic;
using UnityEngine;

namespace Brivetia.Utilities
{
	/// <summary>
	/// General helpers, callable statically or as extension methods.
	/// </summary>
	public static class GeneralUtilities
	{
		/// <summary>
		/// A copy of the vector with y replaced.
		/// </summary>
		public static Vector3 Y(this Vector3 v, float y)
		{
			return new Vector3(v.x, y, v.z);
		}

		/// <summary>
		/// A copy of the vector with y replaced.
		/// </summary>
		public static Vector2 Y(this Vector2 v, float y)
		{
			return new Vector2(v.x, y);
		}

		/// <summary>
		/// A copy of the vector with z replaced.
		/// </summary>
		public static Vector3 Z(this Vector3 v, float z)
		{
			return new Vector3(v.x, v.y, z);
		}

		/// <summary>
		/// Wraps value around into [min, max], both inclusive: max + 1 gives min, min - 1 gives max.
		/// </summary>
		public static int Wrap(int value, int min, int max)
		{
			int range = max - min + 1;
			if (range <= 0)
				return min;
			int offset = (value - min) % range;
			return min + (offset < 0 ? offset + range : offset);
		}

		/// <summary>
		/// Whether value equals one of the given values.
		/// </summary>
		public static bool IsIn<T>(this T value, params T[] set)
		{
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			for (int i = 0; i < set.Length; i++)
			{
				if (comparer.Equals(value, set[i]))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the layer of the object and of its children, inactive ones too unless told otherwise.
		/// </summary>
		public static void SetLayerRecursively(this GameObject go, int layer, bool includeInactive = true)
		{
			go.layer = layer;
			foreach (Transform child in go.transform)
			{
				if (includeInactive || child.gameObject.activeSelf)
					SetLayerRecursively(child.gameObject, layer, includeInactive);
			}
		}

		/// <summary>
		/// Component-wise product.
		/// </summary>
		public static Vector3 Multiply(this Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		/// <summary>
		/// The centre that inner must move to so that it lies inside outer (on an axis where it is larger, it is centred).
		/// </summary>
		public static Vector3 FitIn(this Bounds inner, Bounds outer)
		{
			Vector3 c = inner.center;
			Vector3 half = inner.size / 2;
			Vector3 min = outer.min, max = outer.max;
			return new Vector3(
				FitIn(c.x, half.x, min.x, max.x),
				FitIn(c.y, half.y, min.y, max.y),
				FitIn(c.z, half.z, min.z, max.z));
		}

		private static float FitIn(float centre, float half, float min, float max)
		{
			if (max - min < half * 2)
				return (min + max) / 2;
			return Mathf.Clamp(centre, min + half, max - half);
		}

		/// <summary>
		/// Index of the entry for the given character, or -1.
		/// </summary>
		public static int FindIndex(this CharacterInfo[] chars, int character)
		{
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i].index == character)
					return i;
			}
			return -1;
		}
	}
}
