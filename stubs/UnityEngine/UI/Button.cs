// Stand-in for the Unity engine: uGUI Button.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		// Host side (Unity calls its private Press on a click or submit): invokes onClick if the button is active and interactable.
		public void Press()
		{
			if (IsInteractive()) onClick.Invoke();
		}
	}
}
