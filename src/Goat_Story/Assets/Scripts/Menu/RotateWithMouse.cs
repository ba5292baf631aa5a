using UnityEngine;

/// <summary>
/// Turns cubeThing about the vertical axis while the mouse drags it (pressed on this object, moved sideways).
/// </summary>
public class RotateWithMouse : MonoBehaviour
{
	public Transform cubeThing;
	public float degreesPerPixel = 0.5f;

	private bool _dragging;
	private float _lastMouseX;

	void OnMouseDown()
	{
		_dragging = true;
		_lastMouseX = Input.mousePosition.x;
	}

	void Update()
	{
		if (!_dragging)
			return;

		if (!Input.GetMouseButton(0))
		{
			_dragging = false;
			return;
		}

		float x = Input.mousePosition.x;
		cubeThing.Rotate(Vector3.up, (_lastMouseX - x) * degreesPerPixel);
		_lastMouseX = x;
	}
}
