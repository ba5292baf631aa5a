// Stand-in for Steamworks.NET's SteamManager script: Initialized is a plain setting (no Steam client is started).
using Steamworks;
using UnityEngine;

// While Initialized is true the component's Update runs SteamAPI.RunCallbacks, as the script does.
public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get; set; }

	void Update()
	{
		if (Initialized) SteamAPI.RunCallbacks();
	}
}
