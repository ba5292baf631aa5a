// Stand-in for the Unity engine: uGUI InputField, an editable text box.
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}
}
