// Stand-in for the Unity engine: Selectable, the base of interactive uGUI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
		public bool interactable { get; set; } = true;

		internal bool IsInteractive() { return interactable && enabled && gameObject.activeInHierarchy; }
	}
}
