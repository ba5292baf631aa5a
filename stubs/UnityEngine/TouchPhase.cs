// Stand-in for the Unity engine: TouchPhase, where a touch is in its life.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
