// Stand-in for the Unity engine: GUISkin, the set of IMGUI styles.
namespace UnityEngine
{
	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
	}
}
