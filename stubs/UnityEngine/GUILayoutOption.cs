// Stand-in for the Unity engine: GUILayoutOption, a size asked of GUILayout.
namespace UnityEngine
{
	public sealed class GUILayoutOption
	{
		internal readonly string type;
		internal readonly float value;

		internal GUILayoutOption(string type, float value)
		{
			this.type = type;
			this.value = value;
		}
	}
}
