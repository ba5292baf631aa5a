// Stand-in for the Unity engine: GUILayoutOption, a size asked of GUILayout (nothing is laid out, so it is not kept).
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}
}
