// Stand-in for the Unity engine: TooltipAttribute, an editor hint (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute
	{
		/// <summary>
		/// Unity keeps the text in a tooltip field; this stub drops it.
		/// </summary>
		public TooltipAttribute(string tooltip) { }
	}
}
