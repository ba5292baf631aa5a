// Stand-in for the Unity engine: RangeAttribute, an editor slider's range (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// Unity's attribute keeps min and max; this one drops both.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
