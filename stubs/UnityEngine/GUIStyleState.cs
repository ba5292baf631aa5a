// Stand-in for the Unity engine: GUIStyleState, how a GUIStyle looks in one state.
using System;

namespace UnityEngine
{
	[Serializable]
	public sealed class GUIStyleState
	{
		public Texture2D background { get; set; }
	}
}
