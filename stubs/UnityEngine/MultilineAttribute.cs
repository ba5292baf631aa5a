// Stand-in for the Unity engine: MultilineAttribute, an editor text box's height (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute(int lines) { }
	}
}
