using UnityEngine;

/// <summary>
/// The water (or lava, sand, ice) under the track: a goat that falls in splashes and drowns.
/// </summary>
public class Kill_Platform : MonoBehaviour
{
	public GameObject WaterSplash;  // set by AreaSettings from the floor type

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag != "Character")
			return;

		PlayerController goat = col.GetComponentInParent<PlayerController>();
		if (goat == null || goat.CheckPlayerState(PlayerController.e_State.DIE))
			return;

		if (WaterSplash != null)
			Instantiate(WaterSplash, col.transform.position, Quaternion.Euler(270, 0, 0));

		if (goat.isRemotePlayer)
			return;

		// save deaths
		Statistics.SaveLevelDeathCounter(Statistics.GetLevelDeathCounter() + 1);
		Statistics.AddToTotalDeathCounter(1);
		if (LevelUI.instance != null)
			LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString();

		goat.Die(PlayerController.DeathCause.Drown, false);
	}
}
