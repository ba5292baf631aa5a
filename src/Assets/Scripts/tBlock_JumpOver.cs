/*
 * Kills the local player who touches this obstacle's trigger. A BOX reacts only to the "Goat
 * Collider" tag and SPIKES only to the "Character" tag, and each finds the PlayerController on the
 * collider or one of its parents. On a hit it records the dead character's name, adds one to the
 * level and total death counters, shows the new level count, plays the hit sound and kills the
 * player with the Obstacle cause. Only the BOX also spawns particle feedback.
 */
using UnityEngine;
using Brivetia.Managers;

public class tBlock_JumpOver : MonoBehaviour {
	
	public enum e_JumpBlockType {BOX, SPIKES};
	
	public AudioSource Hit;
	
	public GameObject ParticleFeedback_prefab;
	private	GameObject ParticleFeedback;
	
	public e_JumpBlockType JumpBlockType;
	
	void Start() {
		if(JumpBlockType == e_JumpBlockType.BOX)
		{
			// Requires a CreatePopUpOnTrigger on the same object whenever the type is BOX.
			GetComponent<CreatePopUpOnTrigger>().CheckGoatCollider = true;
		}
	}
	
	void SetParticleFeedback()
	{
		if(ParticleFeedback_prefab == null) return;
		// Each hit spawns a new copy as a child, turned 180 degrees and placed two units above the
		// block.
		ParticleFeedback = Instantiate(ParticleFeedback_prefab, transform.position, Quaternion.identity) as GameObject;
		if(ParticleFeedback == null) return;
		ParticleFeedback.transform.parent = gameObject.transform;
		ParticleFeedback.transform.Rotate(0, 180, 0);
		ParticleFeedback.transform.localPosition = new Vector3(0, 2, 0);
	}
	
	void OnTriggerEnter(Collider col)
	{
		switch(JumpBlockType)
		{
		case e_JumpBlockType.BOX:
			if(col.gameObject.tag != "Goat Collider") return;
			
			PlayerController goatController = col.GetComponentInParent<PlayerController>();
			
			// Remote players are handled on their own client, so each death is counted once.
			if (goatController.isRemotePlayer) return;
			
			Level_Manager.Instance.deadCharacter	= goatController.characterName;
			
			// save deaths
			Statistics.SaveLevelDeathCounter(Statistics.GetLevelDeathCounter() + 1);
			Statistics.AddToTotalDeathCounter(1);
			LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString();
			
			AudioManager.Instance.PlayAudioSource(Hit, 1, false);
			
			// set particle feedback
			SetParticleFeedback();
			
			goatController.Die(PlayerController.DeathCause.Obstacle, false);
			break;
			
		case e_JumpBlockType.SPIKES:
			if(col.gameObject.tag != "Character") return;
			
			PlayerController charController = col.GetComponentInParent<PlayerController>();
			
			if (charController.isRemotePlayer) return;
			
			// Here the sound plays before the death is recorded, and no particles are spawned.
			AudioManager.Instance.PlayAudioSource(Hit, 1, false);
			
			Level_Manager.Instance.deadCharacter	= charController.characterName;
			
			// save deaths
			Statistics.SaveLevelDeathCounter(Statistics.GetLevelDeathCounter() + 1);
			Statistics.AddToTotalDeathCounter(1);
			LevelUI.instance.uiInGame.txtDeaths.text = Statistics.GetLevelDeathCounter().ToString();
			
			charController.Die(PlayerController.DeathCause.Obstacle, false);
			break;
		}
	}
}
