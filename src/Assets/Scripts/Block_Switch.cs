/*
 * A pressure switch. When a local player steps on it, SteppedOnThis is broadcast; each client
 * records the player, and the first press squashes the switch, starts the delayed sounds and, from
 * the master client only, activates each linked object. Leaving sends ExitThis; in ActivateOnStay
 * mode the last player off makes the master deactivate the objects, and the switch pops back up.
 * In ActivateOnce mode the switch stays pressed until linked objects report through
 * ObjectDeactivated, which activates them again if someone is still standing on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Brivetia.Managers;

public class Block_Switch : Photon.MonoBehaviour {
	[System.Serializable]
	protected class DelayedSfx
	{
		public float delay;
		public AudioClip clip;
	}
	
	public enum PlatformSwitchMode
	{
		ActivateOnce = 0,  // when pushed, the object is activated forever (wont be deactivated when the character step out of the switch)
		ActivateOnStay = 1,  // when pushed, the object is activated while the character stay on it
	}
	
	#region attributes
	[SerializeField] public ActivatableObject[] objectsToActivate;
	[SerializeField] private PlatformSwitchMode switchMode;
	[SerializeField] private Transform switchTransform;
	[SerializeField] private DelayedSfx[] soundFx;
	#endregion
	
	#region private/protected variables
	private List<PlayerController> charactersOnSwitch;
	private bool pushed;
	/// <summary>
	/// With two linked Block_Activatable objects, the first report leaves 1, so the switch stays
	/// down until the second report.
	/// </summary>
	private int activeCount;  // count of the Block_Activatable objects activated by this switch
	#endregion
	
	#region utility methods
	private bool isCharacterOnThis
	{
		get { return charactersOnSwitch.Count > 0; }
	}
	#endregion
	
	#region generic methods
	void Awake()
	{
		charactersOnSwitch = new List<PlayerController>();
	}

	#region PUN stuff
	[RPC]
	public void SteppedOnThis(int playerNo)
	{
		PlayerController controller = Level_Manager.Instance.GetPlayer (playerNo);
		// One entry is added per enter RPC, and ExitThis removes one, so each enter and exit pair
		// balances.
		this.charactersOnSwitch.Add (controller);

		if (!this.pushed) {
			this.pushed = true;
			
			// play sounds
			StopAllCoroutines ();
			for (int i = 0; i < this.soundFx.Length; ++i) {
				StartCoroutine (this.PlaySound (this.soundFx [i]));
			}
			
			DoActivatePlatforms ();
		}
	}
	#endregion

	private IEnumerator PlaySound(DelayedSfx delayedSfx)
	{
		if (delayedSfx.delay > 0)
		{
			yield return new WaitForSeconds(delayedSfx.delay);
		}
		AudioManager.Instance.PlayAudioClip(delayedSfx.clip, 1, false);
	}

	private void DoActivatePlatforms()
	{
		this.activeCount = 0;
		
		for (int i = 0, length = this.objectsToActivate.Length; i < length; ++i)
		{
			ActivatableObject obj = this.objectsToActivate[i];
			if (obj != null)
			{
				// Only the master sends this, so each object gets one activation however many
				// clients run this code.
				if (PhotonNetwork.isMasterClient)
					obj.photonView.RpcSecure ("RPC_Activate", PhotonTargets.All, true, this.photonView.viewID);

				if (obj is Block_Activatable)
				{
					++this.activeCount;
				}
			}
		}
		
		// Flattened to 10 percent height to show the switch as pressed.
		this.switchTransform.localScale = new Vector3(1, 0.1f, 1);
	}
	
	void OnCollisionEnter(Collision col)
	{
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();
		
		// Each client reports only its own player; the RPC updates every other client.
		if (controller == null || controller.isRemotePlayer)  // remote player press the button
			return;

		// do the remote things
		this.photonView.RpcSecure ("SteppedOnThis", PhotonTargets.All, true, controller.playerNo);
	}
	
	void OnCollisionExit(Collision col)
	{
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();

		if (controller == null || controller.isRemotePlayer)  // remote player press the button
			return;

		this.photonView.RpcSecure ("ExitThis", PhotonTargets.All, true, controller.playerNo);
	}

	#region PUN stuff
	[RPC]
	public void ExitThis(int playerNo)
	{
		PlayerController controller = Level_Manager.Instance.GetPlayer (playerNo);

		this.charactersOnSwitch.Remove (controller);

		// calculate whether it should deactivate now
		switch (this.switchMode) {
			case PlatformSwitchMode.ActivateOnce:
				// do NOT deactivate
				break;
				
			case PlatformSwitchMode.ActivateOnStay:
				// Only the last player leaving releases the switch and deactivates the objects.
				if (this.charactersOnSwitch.Count < 1) {
					for (int i = 0, length = this.objectsToActivate.Length; i < length; ++i)
					{
						ActivatableObject obj = this.objectsToActivate[i];
						if (obj != null)
						{
							if (PhotonNetwork.isMasterClient)
								obj.photonView.RpcSecure ("RPC_Deactivate", PhotonTargets.All, true);
						}
					}
					
					this.switchTransform.localScale = new Vector3(1, 1, 1);
					
					this.pushed = false;
				}
				break;
		}
	}
	#endregion

	public void ObjectDeactivated(ActivatableObject obj)
	{
		// Only ActivateOnce switches wait for their objects to report back.
		if (switchMode != PlatformSwitchMode.ActivateOnce)
			return;
		
		// check if this obj is linked to this switch
		bool linked = false;
		for (int i = 0; i<objectsToActivate.Length; ++i)
		{
			if (objectsToActivate[i] == obj)
			{
				linked = true;
				break;
			}
		}
		
		if (!linked)
			return;
		
		if (obj is Block_Activatable)
		{
			--activeCount;
		}
		
		if (activeCount > 0)
			return;

		// A player is still standing on it, so the objects are activated again instead of the
		// switch being released.
		if (isCharacterOnThis) // there are still remotePlayers on it
		{
			DoActivatePlatforms();
		}
		else
		{
			switchTransform.localScale = new Vector3(1, 1, 1);
			pushed = false;
		}
	}
	#endregion
}
