// Stand-in for Steamworks.NET's SteamManager script: Initialized is a plain setting (no Steam client is started).
using Steamworks;
using UnityEngine;

// As the script: the first instance is kept (with its object) across level loads and a later one is destroyed with its object;
// while Initialized is true its Update runs SteamAPI.RunCallbacks.
public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;

	public static bool Initialized { get; set; }

	void Awake()
	{
		if (s_instance != null) { Destroy(gameObject); return; }
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		if (Initialized) SteamAPI.RunCallbacks();
	}
}
