// Stand-in for the Unity engine: TextAreaAttribute, an editor text area's size (no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute
	{
		/// <summary>
		/// Unity keeps minLines and maxLines; this stub drops both.
		/// </summary>
		public TextAreaAttribute(int minLines, int maxLines) { }
	}
}
