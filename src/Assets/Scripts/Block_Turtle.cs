using UnityEngine;
using System.Collections;
using Brivetia.Managers;

/// <summary>
/// Block_Turtle class (for the Underwater level)
/// </summary>
public class Block_Turtle : Block_Move
{
	#region public variables

	// should the turtle dive (going back to idle) after reached the end of the route?
	public bool diveWhenReachEnd;
	/// <summary>
	/// When true, Reset dives the turtle before snapping it to the first step.
	/// </summary>
	public bool submergedAtStart = true;
	public float diveDelay;
	public float delayAfterEmerged;
	public AudioClip audioDive;
	#endregion

	#region private/protected variables
	private bool _submerged;  // is this turtle submerged?
	private bool _diving;  // is this turtle diving?
	private bool _emerging;  // is this turtle emerging?
	#endregion

	#region specific implementation
	protected override void Reset ()
	{
		base.Reset ();
		
		if (this.submergedAtStart)
		{
			// moveSteps must have at least one step.
			StartCoroutine(DiveBackToStart(moveSteps[0].absPos));
		}
		else
		{
			transform.position = moveSteps[0].absPos;
		}
	}
	
	private IEnumerator DiveBackToStart(Vector3 targetPos)
	{
		// Moved only after the dive ends, so the jump back to the start is hidden.
		yield return StartCoroutine (Dive ());
		transform.position = _nextPos = targetPos;
	}

	private IEnumerator Dive()
	{
		// One transition at a time. Diving while already submerged does nothing.
		if (this._diving || this._emerging || this._submerged)
		{
			yield break;
		}

		this._diving = true;  // going to dive?
		this._moving = false;  // to avoid a race condition between the move animation and the dive

		yield return new WaitForSeconds(this.diveDelay);

		this._myAnimation.Play ("Dive");

		this._myCollider.enabled = false;  // immunity when diving
		
		// sound
		yield return new WaitForSeconds(0.4f);
		AudioManager.Instance.PlayAudioClip(audioDive, 1);
		
		// The model is hidden only after the dive clip finishes.
		while (this._myAnimation.isPlaying)
		{
			yield return null;
		}
			
		// collider optimization
		this._myAnimation.gameObject.SetActive(false);
		
		this._diving = false;
		this._submerged = true;
	}

	private IEnumerator Emerge()
	{
		// do not emerge if already in process or not submerged
		if (this._diving || this._emerging || !this._submerged)
		{
			yield break;
		}

		this._emerging = true;

		// collider optimization
		this._myAnimation.gameObject.SetActive(true);

		this._myAnimation.Play ("Emerge");

		// The collider comes back 0.5 s into the emerge, not at its start.
		yield return new WaitForSeconds(0.5f);

		this._myCollider.enabled = true;

		while (this._myAnimation.isPlaying)
		{
			yield return null;
		}

		this._myAnimation.Play ("Idle");

		// here the turtle will turn back to its rotation if needed
		Vector3 currentPos = transform.position;
		// Turns back only when standing exactly on the step it is heading to.
		if (currentPos == _nextPos && moveSteps[_moveIndex].rotateWhenReached)
		{
			float targetRot = moveSteps[_moveIndex].rotation;
			yield return StartCoroutine(TurnTo(targetRot));
		}

		// wait for a while after emerged, so this turtle will start moving 
		// when others have revealed
		if (this.delayAfterEmerged > 0)
		{
			yield return new WaitForSeconds(this.delayAfterEmerged);
		}

		// Flags are cleared last, so CanMove stays false through the emerge, turn and delay.
		this._emerging = false;
		this._submerged = false;
	}
	
	#region overridding of abstract methods
	protected override IEnumerator PlayMoveAnimation(float angle)
	{
		this._myAnimation.CrossFade ("Swim");
		yield break;
	}
	
	protected override IEnumerator ReachedEnd()
	{
		if (this.diveWhenReachEnd)
		{
			yield return StartCoroutine(Dive());
		}
		yield break;
	}

	protected override void PlayIdleAnimation()
	{
		this._myAnimation.CrossFade ("Idle");
	}

	protected override bool CanMove()
	{
		// Moves only when fully surfaced and not in a transition.
		return this._moving && !this._submerged && !this._emerging && !this._diving;
	}

	protected override bool NeedToTurn (float deltaAngle)
	{
		// turtles always need to turn
		return true;
	}
	#endregion
	#endregion

	#region overridding of ActivatableObject methods
	/// <summary>
	/// Activate this turtle.
	/// </summary>
	/// <param name="activator">Activator.</param>
	public override void Activate (Block_Switch activator)
	{
		// The activator is not used. Emerge does nothing unless the turtle is submerged. _moving
		// is set only in the ActivateOnCollide and MoveOnStay modes.
		StartCoroutine(Emerge());
		if (this.moveActivation == Block_Move.MoveActivationMode.ActivateOnCollide || this.moveActivation == Block_Move.MoveActivationMode.MoveOnStay) {
			this._moving = true;
		}
	}
	#endregion
	
	#region PUN stuff
	protected override void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// PITFALL
		// base block_move method will have to be updated as well
		// ideally put base.method() as the last call
		// its easier this way when you need to modify the base class

		base.OnPhotonSerializeView (stream, info);
	}
	#endregion
}
