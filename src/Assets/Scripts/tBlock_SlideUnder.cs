/*
 * Kills a local player who stays inside this trigger unless they are sliding or already dead, so
 * players must slide under it. Each kill updates the death counters and the on-screen count, plays
 * the hit sound and spawns particle feedback.
 */
using UnityEngine;
using Brivetia.Managers;

public class tBlock_SlideUnder : MonoBehaviour {

	public AudioSource Hit;
	
	public GameObject ParticleFeedback_prefab;
	private	GameObject ParticleFeedback;

	void SetParticleFeedback()
	{
		if(ParticleFeedback_prefab == null) return;
		ParticleFeedback = Instantiate(ParticleFeedback_prefab, transform.position, Quaternion.identity) as GameObject;
		ParticleFeedback.transform.parent = gameObject.transform;
		ParticleFeedback.transform.Rotate(0, 180, 0);
		ParticleFeedback.transform.localPosition = new Vector3(0, 2, 0);
	}
	
	
	/// <summary>
	/// Runs on every physics step while the player overlaps the trigger; the DIE check below skips
	/// a player already marked dead.
	/// </summary>
	void OnTriggerStay(Collider Col) 
	{
		if(Col.gameObject.tag != "Character") return;
		
		// Reads the controller from the collider itself, not from its parents as tBlock_JumpOver
		// does.
		PlayerController charController = Col.GetComponent<PlayerController>();
		
		if (charController.isRemotePlayer) return;
		
		if(charController.CheckPlayerState(PlayerController.e_State.SLIDE)) return;
		if(charController.CheckPlayerState(PlayerController.e_State.DIE)) return;
		
		// save deaths
		Statistics.SaveLevelDeathCounter(Statistics.GetLevelDeathCounter() + 1);
		Statistics.AddToTotalDeathCounter(1);
		LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString();
		
		AudioManager.Instance.PlayAudioSource(Hit, 1, false);
		
		SetParticleFeedback();
		
		charController.Die(PlayerController.DeathCause.Obstacle, false);
	}

}
