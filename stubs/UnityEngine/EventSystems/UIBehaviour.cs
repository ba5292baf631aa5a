// Stand-in for the Unity engine: UIBehaviour, the base of uGUI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
}
