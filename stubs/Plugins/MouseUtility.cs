// Stand-in for the game's MouseUtility (Win32 cursor calls): moves and clicks the engine stand-in's mouse.
using UnityEngine;

// The "window" is the Screen at the desktop's origin with no borders; Win32 y runs downward, Input.mousePosition's upward.
public static class MouseUtility
{
	public static Vector2 GetPos()
	{
		Vector3 p = Input.mousePosition;
		return new Vector2(p.x, Screen.height - p.y);
	}

	public static void SetPos(int x, int y) { Input.mousePosition = new Vector3(x, Screen.height - y, 0f); }

	public static void MouseDown(int button) { Input.SetMouseButton(button, true); }

	public static void MouseUp(int button) { Input.SetMouseButton(button, false); }

	public static Rect GetWindowRect() { return new Rect(0f, 0f, Screen.width, Screen.height); }

	public static Rect GetWindowRectWithoutBorders() { return GetWindowRect(); }
}
