// Stand-in for the Unity engine: GUISkin, the set of IMGUI styles.
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle textField { get; } = new GUIStyle();
	}
}
