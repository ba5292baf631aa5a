// Stand-in for the Unity engine: uGUI Slider.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float _value;

		public SliderEvent onValueChanged { get; } = new SliderEvent();

		// Clamped to 0..1 (Unity's default range); a change calls onValueChanged.
		public float value
		{
			get { return _value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (_value == v) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
