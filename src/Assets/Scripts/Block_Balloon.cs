using UnityEngine;
using System.Collections;

/// <summary>
/// A moving balloon whose material shows its activation mode.
/// </summary>
public class Block_Balloon : Block_Move
{
	[HideInInspector] public Material matModeNone;
	[HideInInspector] public Material matModeStart;
	[HideInInspector] public Material matModeStay;
	[HideInInspector] public Material matModeCollide;

	public class BalloonAnimationClipNames
	{
		public const string idle = "Idle";
		public const string moveOff = "Move";
		public const string stop = "Stop";
		public const string moveOffReverse = "MoveReverse";
		public const string stopReverse = "StopReverse";
	}

	#region specific implementation
	protected override void Awake ()
	{
		base.Awake ();

		// enables only one of the materials depending on the activation mode
		Material mat = null;
		if (this.moveActivation == Block_Move.MoveActivationMode.Switch) {
			mat = this.matModeNone;
		}
		if (this.moveActivation == MoveActivationMode.ActivateOnStart) {
			mat = this.matModeStart;
		}
		if (this.moveActivation == MoveActivationMode.MoveOnStay) {
			mat = this.matModeStay;
		}
		if (this.moveActivation == MoveActivationMode.ActivateOnCollide) {
			mat = this.matModeCollide;
		}
		// Every renderer in the children gets the same material.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; ++i) {
			renderers[i].material = mat;
		}

	}

	#region overridding of the abstract methods
	protected override IEnumerator ReachedEnd ()
	{
		// nothing to do
		yield break;
	}

	/// <summary>
	/// Only _moving gates the balloon; no other state holds it back.
	/// </summary>
	protected override bool CanMove ()
	{
		return this._moving;
	}

	protected override void PlayIdleAnimation ()
	{
		// get the delta angle between the old and new positions
		float angle = Mathf.Atan2(lastMoveVector.x, lastMoveVector.z) * Mathf.Rad2Deg;

		// determine whether it's on or off rail
		if (Mathf.Abs(Mathf.DeltaAngle(angle, 180)) < 25f)  // is off rail
		{
			this._myAnimation.CrossFade(BalloonAnimationClipNames.stopReverse);
		}
		else  // is on rail
		{
			this._myAnimation.CrossFade(BalloonAnimationClipNames.stop);
		}

		// and then play the IDLE animation
		this._myAnimation.PlayQueued(BalloonAnimationClipNames.idle);
	}

	protected override IEnumerator PlayMoveAnimation (float angle)
	{
		// determine whether it's on or off rail
		if (Mathf.Abs(Mathf.DeltaAngle(angle, 180)) < 25f)  // is off rail
		{
			this._myAnimation.CrossFade(BalloonAnimationClipNames.moveOffReverse);
		}
		else  // is on rail
		{
			this._myAnimation.CrossFade(BalloonAnimationClipNames.moveOff);
		}

		// This coroutine lasts 0.2 s after starting the move clip.
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// For example, 90 needs a turn, while 5 and 175 do not. Exactly 10 or 170 do not either.
	/// </summary>
	protected override bool NeedToTurn (float deltaAngle)
	{
		// get absolute value of the angle
		deltaAngle = Mathf.Abs(deltaAngle);

		// needs to turn if the angle is in between 10 deg and 170 deg
		// this is an adjustment because there's some error when comparing eulerAngles.y
		// e.g. when turning left 90 degs, the value passed to this function would be 180.00001 (or smth like this)
		return deltaAngle > 10 && deltaAngle < 170;
	}
	#endregion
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
