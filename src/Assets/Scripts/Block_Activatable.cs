using UnityEngine;
using System.Collections;

/// <summary>
/// A block that a switch brings in: it is shown and solid only while active.
/// When it goes off (after activeDuration, or when deactivated) it tells its switch, which is then released.
/// </summary>
public class Block_Activatable : ActivatableObject
{
	public float activeDuration;  // how long it stays once activated; 0: until deactivated

	private Block_Switch _activator;

	void Awake()
	{
		// Hidden and not solid until a switch activates it.
		Show(false);
	}

	public override void Activate(Block_Switch activator)
	{
		_activator = activator;
		// Stops an earlier timer, so reactivating restarts the full activeDuration.
		StopAllCoroutines();
		Show(true);
		if (activeDuration > 0)
		{
			StartCoroutine(DeactivateLater());
		}
	}

	public override void Deactivate()
	{
		StopAllCoroutines();
		Show(false);
		// The field is cleared before the callback, so a repeated Deactivate tells the switch only
		// once.
		Block_Switch activator = _activator;
		_activator = null;
		if (activator != null)
		{
			activator.ObjectDeactivated(this);
		}
	}

	private IEnumerator DeactivateLater()
	{
		yield return new WaitForSeconds(activeDuration);
		Deactivate();
	}

	private void Show(bool show)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = show;
		foreach (Collider c in GetComponentsInChildren<Collider>())
			c.enabled = show;
	}
}
