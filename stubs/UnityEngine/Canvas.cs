// Stand-in for the Unity engine: Canvas, the root of a uGUI hierarchy.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour { }
}
