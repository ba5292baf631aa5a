using UnityEngine;

/// <summary>
/// Base of the objects a Block_Switch activates (moving platforms, turtles, activatable blocks).
/// The switch and the platforms reach them through the RPCs, so every player sees the same thing.
/// </summary>
public abstract class ActivatableObject : Photon.MonoBehaviour
{
	/// <summary>
	/// The base does nothing; subclasses override this to react.
	/// </summary>
	public virtual void Activate(Block_Switch activator)
	{
	}

	public virtual void Deactivate()
	{
	}

	#region PUN stuff
	/// <param name="switchViewId">PhotonView id of the activating switch, -1 when no switch activated it.</param>
	[RPC]
	public void RPC_Activate(int switchViewId)
	{
		Block_Switch activator = null;
		if (switchViewId != -1)
		{
			// The RPC carries only the switch's view id, so it is looked up among all switches in
			// the scene. With no match, or with -1, the activator stays null.
			Block_Switch[] switches = FindObjectsOfType<Block_Switch>();
			for (int i = 0; i < switches.Length; ++i)
			{
				if (switches[i].photonView.viewID == switchViewId)
				{
					activator = switches[i];
					break;
				}
			}
		}
		Activate(activator);
	}

	[RPC]
	public void RPC_Deactivate()
	{
		Deactivate();
	}
	#endregion
}
