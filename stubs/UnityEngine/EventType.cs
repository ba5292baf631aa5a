// Stand-in for the Unity engine: EventType, the kinds of IMGUI event (Unity's values).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		KeyDown = 4,
		Repaint = 7
	}
}
