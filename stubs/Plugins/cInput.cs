// Stand-in for the cInput 2 plug-in: named keys and axes read from the engine's Input, and rebinding (ChangeKey).
using System;
using System.Collections.Generic;
using UnityEngine;

// ChangeKey is carried out by the "cObject" component's Update as the next key or Joy1 axis goes down.
public class cInput : MonoBehaviour
{
	class Axis
	{
		public string negative, positive;
	}

	static readonly List<string> actions = new List<string>();  // in the order they were set (GetText(index))
	static readonly Dictionary<string, string[]> inputs = new Dictionary<string, string[]>();  // action: primary, secondary
	static readonly Dictionary<string, Axis> axes = new Dictionary<string, Axis>();
	static readonly Dictionary<string, float> restValues = new Dictionary<string, float>();  // Calibrate: joystick axes at rest
	static string scanAction;
	static int scanIndex;
	static cInput instance;

	public static int length { get { return actions.Count; } }

	public static void Init()
	{
		if (instance != null) return;
		var go = new GameObject("cObject");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<cInput>();
	}

	// Defines an action's default inputs; an action already defined keeps its (possibly rebound) inputs: ChangeKey changes them.
	public static void SetKey(string action, string primary, string secondary)
	{
		Init();
		if (inputs.ContainsKey(action)) return;
		actions.Add(action);
		inputs[action] = new[] { primary, secondary };
	}

	public static void ChangeKey(string action, string primary, string secondary)
	{
		if (Find(action) != null) inputs[action] = new[] { primary, secondary };
	}

	// Waits for the next input pressed and binds it as the action's primary (1) or secondary (2) input.
	public static void ChangeKey(string action, int input)
	{
		Init();
		if (Find(action) == null) return;
		scanAction = action;
		scanIndex = input;
	}

	public static bool IsKeyDefined(string action) { return inputs.ContainsKey(action); }

	public static void SetAxis(string axisName, string negativeAction, string positiveAction)
	{
		if (Find(negativeAction) == null || Find(positiveAction) == null) return;
		Axis axis;
		if (!axes.TryGetValue(axisName, out axis)) axes[axisName] = axis = new Axis();
		axis.negative = negativeAction;
		axis.positive = positiveAction;
	}

	// GetAxis answers the raw -1..1 value: gravity and sensitivity change nothing here (an unknown axis is still reported).
	public static void SetAxisGravity(string axisName, float gravity) { FindAxis(axisName); }

	public static void SetAxisSensitivity(string axisName, float sensitivity) { FindAxis(axisName); }

	public static float GetAxis(string axisName)
	{
		Axis a = FindAxis(axisName);
		return a == null ? 0f : Mathf.Clamp(Held(a.positive) - Held(a.negative), -1f, 1f);
	}

	public static bool GetButtonDown(string action) { return Edge(action, true); }

	public static bool GetButtonUp(string action) { return Edge(action, false); }

	public static bool GetKeyDown(string action) { return Edge(action, true); }

	public static string GetText(int index) { return GetText(index, 0); }

	// input 0 names the action, 1 its primary input, 2 its secondary input ("None" when unbound).
	public static string GetText(int index, int input)
	{
		if (index < 0 || index >= actions.Count) { Debug.LogError("cInput.GetText: no action at index " + index); return string.Empty; }
		return GetText(actions[index], input);
	}

	public static string GetText(string action) { return GetText(action, 1); }

	public static string GetText(string action, int input)
	{
		string[] bound = Find(action);
		if (bound == null) return string.Empty;
		if (input == 0) return action;
		string name = bound[input - 1];
		return string.IsNullOrEmpty(name) ? "None" : name;
	}

	public static void Calibrate()
	{
		for (int i = 1; i <= 10; i++) restValues["Joy1 Axis " + i] = Input.GetAxisRaw("Joy1 Axis " + i);
	}

	public static void Clear()
	{
		actions.Clear();
		inputs.Clear();
		axes.Clear();
		restValues.Clear();
		scanAction = null;
	}

	// Host side: a fresh run (Host.Reset calls it).
	public static void Reset()
	{
		Clear();
		cGUI.showingInputGUI = false;
	}

	void Update()
	{
		if (scanAction == null) return;
		string pressed = null;
		foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
			if (key != 0 && Input.GetKeyDown(key)) { pressed = key.ToString(); break; }
		for (int i = 1; pressed == null && i <= 10; i++)
		{
			float v = AxisValue("Joy1 Axis " + i);
			if (Math.Abs(v) > 0.3f) pressed = "Joy1 Axis " + i + (v > 0 ? "+" : "-");
		}
		if (pressed == null) return;
		inputs[scanAction][scanIndex - 1] = pressed;
		scanAction = null;
	}

	static string[] Find(string action)
	{
		string[] bound;
		if (!inputs.TryGetValue(action, out bound)) Debug.LogError("Couldn't find a key match for " + action + ". Is it possible you typed it wrong or forgot to setup your defaults?");
		return bound;
	}

	static Axis FindAxis(string axisName)
	{
		Axis axis;
		if (!axes.TryGetValue(axisName, out axis)) Debug.LogError("Cannot find an axis named " + axisName + ".");
		return axis;
	}

	static bool IsAxis(string input) { return input.StartsWith("Joy") && input.Contains(" Axis "); }

	static KeyCode Key(string input) { return (KeyCode)Enum.Parse(typeof(KeyCode), input); }

	static float AxisValue(string axisName)
	{
		float rest;
		restValues.TryGetValue(axisName, out rest);
		return Input.GetAxisRaw(axisName) - rest;
	}

	// 0..1: a key held, or a joystick axis ("Joy1 Axis 2-") pushed its way.
	static float Held(string action)
	{
		float value = 0f;
		foreach (string input in Find(action) ?? new string[0])
		{
			if (string.IsNullOrEmpty(input) || input == "None") continue;
			float v = !IsAxis(input) ? (Input.GetKey(Key(input)) ? 1f : 0f)
				: Mathf.Clamp01(AxisValue(input.Substring(0, input.Length - 1)) * (input.EndsWith("-") ? -1f : 1f));
			value = Math.Max(value, v);
		}
		return value;
	}

	// A bound key went down (or up) this frame.
	static bool Edge(string action, bool down)
	{
		foreach (string input in Find(action) ?? new string[0])
		{
			if (string.IsNullOrEmpty(input) || input == "None" || IsAxis(input)) continue;
			if (down ? Input.GetKeyDown(Key(input)) : Input.GetKeyUp(Key(input))) return true;
		}
		return false;
	}
}
