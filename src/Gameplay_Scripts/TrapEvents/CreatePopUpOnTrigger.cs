using UnityEngine;
using System.Collections.Generic;
using Brivetia.Managers;


[AddComponentMenu("Controls and Actions/Trigger etc/Create PopUp When Contact")]
//When the player collides or enters into a trigger zone, create the assigned prefab (popUp) but in the form of a UI Object. 
public class CreatePopUpOnTrigger : MonoBehaviour {
	public float delay;
	public GameObject popUp_Prefab;
	public bool CheckGoatCollider;
	public bool isDestroy;
	public AudioClip sfx_Collide;
	public GameObject pfb_Splash;
	
    public bool ignoreWhenSliding;

    /// <summary>
    /// This is static, so the cooldown is shared per character across every instance of this
    /// component.
    /// </summary>
    static Dictionary<e_Character, float> _lastTrigger = new Dictionary<e_Character, float>();
	
	//created pop up when the player collides with this object 
	void OnTriggerEnter(Collider col)
	{
		//If player, character in question, else return
		PlayerController player = col.GetComponent<PlayerController>();
		if(player == null)
			return;

		//allow a delay into when the collider zones become 'triggered' by the player
		float tempLastTrigger;
		e_Character characterName = player.characterName;
		if(!_lastTrigger.TryGetValue(characterName, out tempLastTrigger))
			tempLastTrigger = -99999;
		// A delay of zero or less disables the cooldown.
		if(delay > 0.0f && Time.time < tempLastTrigger + delay)
			return;
		
		//In the Surivial Arena, it checks whether or not the Goat Sprayer collider collides with the player, so the pop up sign only appears once.
		if (CheckGoatCollider == true)
		{	//If Gameobject doesn't have the tag to check - returns before proceeding. Prevents every other collider from triggering the Pop Up sign.
			// The tag checks run before the last-trigger time is updated, so other colliders on
			// the same player never start the delay.
			if(col.gameObject.tag != "Goat Collider")
				return;
			
			// The pop-up is positioned in viewport coordinates (0 to 1 across the screen), not in
			// world space.
			GameObject prefab = (GameObject)Object.Instantiate(popUp_Prefab, Camera.main.WorldToViewportPoint(col.gameObject.transform.position), Quaternion.identity);
			
			if(sfx_Collide)
				AudioManager.Instance.PlayAudioClip(sfx_Collide);
			
			// The splash is placed at the collider's attached Rigidbody, which must exist.
			if(pfb_Splash)
				Instantiate(pfb_Splash, col.rigidbody.position, Quaternion.Euler(270, 0, 0));

			//update the last trigger time
			_lastTrigger[characterName] = Time.time;

            AddToStats();

			if (isDestroy == true)
			{
				// Destroy waits until the end of the frame, so the survival block check below
				// still runs.
				Destroy(gameObject);
			}
		}
		else
		{
			if(col.gameObject.tag != "Character")
				return;

            // Sliding players are skipped only here, not in the Goat Collider branch.
            if (ignoreWhenSliding && player.CheckPlayerState(PlayerController.e_State.SLIDE))
                return;

			GameObject prefab = (GameObject)Object.Instantiate(popUp_Prefab, Camera.main.WorldToViewportPoint(col.gameObject.transform.position), Quaternion.identity);
			
			if(sfx_Collide)
				AudioManager.Instance.PlayAudioClip(sfx_Collide);
			
			if(pfb_Splash)
				Instantiate(pfb_Splash, col.rigidbody.position, Quaternion.Euler(270, 0, 0));
			
			//update the last trigger time
			_lastTrigger[characterName] = Time.time;

		    AddToStats();

			if (isDestroy == true)
			{
				Destroy(gameObject);
			}
		}

		//if the level is a survival mode check if we are cleared and if so then fall and destroy these blocks
		if(Level_Manager.Instance != null && Level_Manager.Instance.IsSurvivalMode)
		{
			// This is reached only after a pop-up was created.
			Base_Block block = GetComponentInParent<Base_Block>();
			if(block != null)
			{
				block.FallAndDestroy(false);
			}//if we can get the block
		}//if survival
	}//OnTriggerEnter

    /// <summary>
    /// Only jump and slide trap blocks count. In survival mode the level manager counters rise and
    /// are mirrored to SteamFunctions; otherwise Statistics is updated.
    /// </summary>
    private void AddToStats()
    {
        //Creates a stat based upon the pop up trigger
        Base_Block block = GetComponentInParent<Base_Block>();
        if (block == null)
            return;

        switch (block.Block_Type)
        {
            case Base_Block.e_Block_Type.JUMP_TRAP:
                if(!Level_Manager.Instance.IsSurvivalMode)
                    Statistics.AddToJumpTraps(1);
                else //inc jump traps cleared
                {
                    Level_Manager.Instance.JumpTrapsCleared++;
                    if(SteamFunctions.Instance != null)
                        SteamFunctions.Instance.DashTrapsJumpedOver = Level_Manager.Instance.JumpTrapsCleared;
                }
                break;

            case Base_Block.e_Block_Type.SLIDE_TRAP:
                if(!Level_Manager.Instance.IsSurvivalMode)
                    Statistics.AddToSlideTraps(1);
                else
                {
                    Level_Manager.Instance.SlideTrapsCleared++; //inc slide traps cleared
                    if(SteamFunctions.Instance != null)
                        SteamFunctions.Instance.DashTrapsSlidUnder = Level_Manager.Instance.SlideTrapsCleared;
                }
                break;
        }
    }//AddToStats
}//CreatePopUpOnTrigger
