using System;
using System.Linq;
using System.Reflection;
using Brivetia.Managers;
using UnityEngine;
using Xunit;

// What several test classes build or do alike (used through `using static Fixture;`): scene objects as a scene
// holds them, and the player's key presses and clicks.
static class Fixture
{
	// A serialized field (private, or a base class's) as a scene or prefab would hold it.
	internal static void Set(object o, string field, object value)
	{
		// GetField does not return a base type's private fields, so each type up the chain is
		// asked in turn.
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(o, value); return; }
		}
		// A renamed field fails the test loudly instead of being left unset.
		throw new MissingFieldException(field);
	}

	// A scene object built inactive, given the values its scene holds, then woken.
	internal static T Make<T>(string name, Action<T> set, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Unity waits to call Awake until the object is active, so set runs before the component
		// wakes.
		go.SetActive(false);
		go.transform.parent = parent;
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	internal static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Relative to parent; with no parent this is the world position.
		go.transform.localPosition = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	internal static Camera MainCamera(float z = 0)
	{
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		// Camera.main looks cameras up by this tag.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, z);
		return cam;
	}

	// The "Prefabs/SceneManager" prefab with its cutout transition (a background renderer it fades).
	internal static void RegisterSceneManager()
	{
		Host.MakingAssets = true;
		GameObject cutout = new GameObject("Cutout");
		GameObject bg = new GameObject("Bg");
		bg.transform.parent = cutout.transform;
		Set(cutout.AddComponent<CutoutScreenTransition>(), "bg", bg.AddComponent<MeshRenderer>());
		GameObject manager = new GameObject("SceneManager");
		Set(manager.AddComponent<SceneManager>(), "sceneTransitionPfb", cutout.GetComponent<CutoutScreenTransition>());
		Resources.Register("Prefabs/SceneManager", manager);
		Host.MakingAssets = false;
	}

	/// <summary>
	/// Tests check the name, as with "3 Stars" or "Tempo Die".
	/// </summary>
	internal static Texture2D Tex(string name = "") { return new Texture2D(1, 1) { name = name }; }

	internal static bool Played(AudioClip clip) { return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip == clip && s.isPlaying); }

	// Frames until done (at most 15 s of them).
	internal static void RunUntil(Func<bool> done)
	{
		// 900 frames is 15 s at 60 frames a second.
		for (int i = 0; i < 900 && !done(); i++) Host.Frames();
		// Checked again, so running out of frames fails the test.
		Assert.True(done());
	}

	/// <summary>
	/// Two frames, so both the key going down and the key coming up are seen.
	/// </summary>
	internal static void Press(KeyCode key) { Input.SetKey(key, true); Host.Frames(); Input.SetKey(key, false); Host.Frames(); }

	// This client online in a two-player room with the partner, a client played through the Photon stand-in's host side:
	// this client creates the room and is the master (the partner, who joined, is returned), or joins the partner's room.
	internal static PhotonPlayer Online(bool master)
	{
		PhotonNetwork.ConnectUsingSettings(VersionUtility.current);
		Host.Frames(2);
		PhotonNetwork.networkingPeer.EstablishEncryption();
		if (master) PhotonNetwork.CreateRoom("Goats", new RoomOptions { maxPlayers = 2 }, null);
		else { PhotonNetwork.AddRemoteRoom("Goats", null, 2); PhotonNetwork.JoinRoom("Goats"); }
		Host.Frames();
		// The partner joins only after a frame has gone by with the room made.
		PhotonPlayer partner = master ? PhotonNetwork.SimulatePlayerJoin("Partner") : null;
		Host.Frames();
		return partner;
	}

	// A left click where the mouse is.
	internal static void Click() { Input.SetMouseButton(0, true); Host.Frames(); Input.SetMouseButton(0, false); Host.Frames(); }
}
