using UnityEngine;

namespace Brivetia.UI
{
	/// <summary>
	/// A button on a collider: raises OnPress when the mouse or a touch presses it, and OnRelease when that press ends.
	/// </summary>
	public class SimpleButton : MonoBehaviour
	{
		/// <summary>
		/// The button event delegate.
		/// </summary>
		public delegate void SimpleButtonEventDelegate(SimpleButton target);

		public event SimpleButtonEventDelegate OnPress;
		public event SimpleButtonEventDelegate OnRelease;

		/// <summary>
		/// A value to associate with the button.
		/// </summary>
		public object value;

		/// <summary>
		/// The finger pressing the button (999 is the mouse), -1 when none.
		/// </summary>
		int _pressFingerId = -1;

		void Update()
		{
			// Only a touch that begins on the collider presses. An end or cancel releases wherever
			// the finger is.
			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.touches[i];
				if (t.phase == TouchPhase.Began) {
					Camera cam = Camera.main;
					RaycastHit hit;
					// Without a main camera or a collider, touches never press.
					if (cam != null && collider != null && collider.Raycast(cam.ScreenPointToRay(t.position), out hit, float.MaxValue))
						Press(t.fingerId);
				} else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					Release(t.fingerId);
				}
			}
		}

		// A press cut off by hiding the button ends without a release
		void OnDisable()
		{
			_pressFingerId = -1;
		}

		void OnMouseDown()
		{
			Press(999);
		}

		void OnMouseUp()
		{
			Release(999);
		}

		// One press at a time, so a touch that Unity also reports as the mouse counts once
		void Press(int fingerId)
		{
			if (_pressFingerId != -1)
				return;
			_pressFingerId = fingerId;
			if (OnPress != null)
				OnPress(this);
		}

		void Release(int fingerId)
		{
			// Only the finger that pressed can release, so other touches ending are ignored.
			if (_pressFingerId != fingerId)
				return;
			_pressFingerId = -1;
			if (OnRelease != null)
				OnRelease(this);
		}
	}
}
