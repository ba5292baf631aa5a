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

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		// Clamped to minValue..maxValue; a change calls onValueChanged.
		public float value
		{
			get { return _value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (_value == v) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
