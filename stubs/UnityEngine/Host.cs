// Stand-in for the Unity engine: Host, the part of the engine a host or a test drives (the frame loop, scenes, assets, reset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		internal static int generation, frameCount;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<string> scenes = new List<string>();
		static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<(int index, string name, AsyncOperation op)> s_Loads = new List<(int, string, AsyncOperation)>();
		static GameObject s_Hover, s_Pressed;
		internal static bool quitting;

		// While true every new GameObject (and what is added to it) is an asset: no messages, not in the scene.
		public static bool MakingAssets;

		// Set by Application.Quit().
		public static bool Quit;

		// A scene builder for Application.LoadLevel(Async), by name and by index in order of registration.
		public static void RegisterScene(string name, Action build)
		{
			if (!s_Builders.ContainsKey(name)) scenes.Add(name);
			s_Builders[name] = build;
		}

		// Ends every object and forgets all engine state (scenes, assets, prefs, input, time, screen, application) and the plug-ins'.
		public static void Reset()
		{
			generation++;
			frameCount = 0;
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			s_Builders.Clear();
			s_Loads.Clear();
			s_Hover = s_Pressed = null;
			MakingAssets = Quit = quitting = false;
			PlayerPrefs.DeleteAll();
			Resources.Clear();
			Input.Reset();
			Time.Reset();
			Screen.Reset();
			Application.Reset();
			Physics.Reset();
			GUI.Reset();
			global::PhotonNetwork.Reset();
			Steamworks.SteamAPI.Reset();
			global::cInput.Reset();
		}

		public static void Frames(int n = 1, float dt = 1f / 60f)
		{
			for (int i = 0; i < n; i++) Frame(dt);
		}

		static void Frame(float dt)
		{
			frameCount++;
			Time.Advance(dt);
			Input.Snapshot();
			LoadPending();	// asked for between frames
			foreach (MonoBehaviour b in behaviours.ToArray()) b.EnsureStarted();
			Messages.SendAll("FixedUpdate");
			foreach (Coroutine c in coroutines.ToArray()) c.Step(true);
			Physics.Step();
			Messages.SendAll("Update");
			foreach (Coroutine c in coroutines.ToArray()) c.Step(false);
			Messages.SendAll("LateUpdate");
			MouseEvents();
			GUI.DispatchOnGUI(() => Messages.SendAll("OnGUI"));
			DestroyDue();
			LoadPending();
			if (quitting) { quitting = false; Messages.SendAll("OnApplicationQuit"); }
		}

		// Live scene objects (not assets, not destroyed), in order of creation.
		internal static List<GameObject> SceneObjects()
		{
			return objects.FindAll(go => !go.isAsset && !go.destroyed);
		}

		// The object under the mouse: the first GUIElement hit, else the collider the main camera's ray hits.
		static void MouseEvents()
		{
			Vector3 mouse = Input.mousePosition;
			GameObject target = null;
			foreach (GUIElement g in Object.FindObjectsOfType<GUIElement>())
				if (g.enabled && g.HitTest(mouse)) { target = g.gameObject; break; }
			Camera cam = Camera.main;
			RaycastHit hit;
			if (target == null && cam != null && Physics.Raycast(cam.ScreenPointToRay(mouse), out hit, float.PositiveInfinity, cam.cullingMask & Physics.DefaultRaycastLayers))
				target = hit.collider.gameObject;
			if (target != s_Hover)
			{
				if (s_Hover) SendRunning(s_Hover, "OnMouseExit");
				s_Hover = target;
				if (target) SendRunning(target, "OnMouseEnter");
			}
			if (target) SendRunning(target, "OnMouseOver");
			if (target && Input.GetMouseButtonDown(0)) { s_Pressed = target; SendRunning(target, "OnMouseDown"); }
			if (Input.GetMouseButtonUp(0) && s_Pressed)
			{
				GameObject pressed = s_Pressed;
				s_Pressed = null;
				SendRunning(pressed, "OnMouseUp");
			}
		}

		static void SendRunning(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).running) Messages.Send(c, message);
		}

		// Ends what Destroy asked for (now or at a time that has come); OnDestroy may ask for more.
		static void DestroyDue()
		{
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				KeyValuePair<Object, float> d = destroyQueue[i];
				if (d.Value > Time.time) continue;
				destroyQueue.RemoveAt(i--);
				DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject) DestroyTree((GameObject)obj, true);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
			else if (obj is Component)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour) Ending((MonoBehaviour)c);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go, bool detach)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Ending((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject, false);
			Transform parent = go.transform.parent;
			if (detach && (object)parent != null) parent.children.Remove(go.transform);
			foreach (Component c in go.components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void Ending(MonoBehaviour b)
		{
			b.StopAllCoroutines();
			if (b.onEnabled) { b.onEnabled = false; Messages.Send(b, "OnDisable"); }
			if (b.awoken) { b.awoken = false; Messages.Send(b, "OnDestroy"); }
		}

		// Application.LoadLevel(Async): a known index or any name (an unregistered one loads an empty scene).
		internal static AsyncOperation RequestLoad(int index, string name)
		{
			if (name == null && (index < 0 || index >= scenes.Count))
			{
				Debug.LogError("Level index " + index + " couldn't be loaded: no scene registered under it.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_Loads.Add((name == null ? index : scenes.IndexOf(name), name ?? scenes[index], op));
			return op;
		}

		// Ends every scene object not kept by DontDestroyOnLoad and builds the scene.
		static void LoadPending()
		{
			while (s_Loads.Count > 0)
			{
				var load = s_Loads[0];
				s_Loads.RemoveAt(0);
				foreach (GameObject go in SceneObjects())
					if (!go.destroyed && (object)go.transform.parent == null && !go.keepOnLoad) DestroyTree(go, true);
				Application.loadedLevel = load.index;
				Application.loadedLevelName = load.name;
				Action build;
				if (s_Builders.TryGetValue(load.name, out build) && build != null) build();
				load.op.isDone = true;
			}
		}
	}
}
