// Stand-in for the Unity engine: uGUI Outline, a shadow on all four sides.
namespace UnityEngine.UI
{
	public class Outline : Shadow { }
}
