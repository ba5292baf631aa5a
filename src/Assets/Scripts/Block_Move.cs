/*
 * Base class for platforms that travel along a chain of MoveStep children: they turn to face each
 * leg, wait at each step, and at the route's end stop, bounce back or loop, depending on moveMode.
 * Awake resets the state and starts Move, a coroutine that never ends. On the owning client Move
 * advances the position each fixed update, and on other clients it eases toward the position and
 * rotation received in OnPhotonSerializeView. Subclasses supply the animations, the turn test, the
 * end behaviour and the CanMove gate. Platforms may tell every switch at a route's end so the
 * switch can be pressed again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Block move.
/// </summary>
public abstract class Block_Move : ActivatableObject
{
	public enum PlatformMoveMode
	{
		OneTime = 0,
		PingPong = 1,
		Repeat = 2,
	}
	
	public enum SwitchResetMode
	{
		DoNotReset = 0,			// the platform doesn't have to wait for the switch to be reset to start moving
		ResetAtEnd = 1,			// require the switch to reset after it reach the end of the route
		ResetBetweenPingPong = 2,  // require the switch to reset between two routes of the platform
	}
	
	public enum MoveActivationMode
	{
		Switch = 0,
		ActivateOnStart = 1,
		ActivateOnCollide = 2,
		MoveOnStay = 3,
	}

	#region public variables
	public PlatformMoveMode moveMode;
	public MoveActivationMode moveActivation = MoveActivationMode.ActivateOnStart;
	public SwitchResetMode switchResetMode;
	public float moveStartDelay;
	public float rotateDuration;
	#endregion

	#region private/protected variables
	/// <summary>
	/// Filled lazily by movesContainer; the moveSteps property does not use it and searches the
	/// children on each access.
	/// </summary>
	private MoveStepsContainer _movesContainer;
	protected BoxCollider _myCollider;
	protected bool _moving;
	protected float _delayBeforeMove;
	protected Vector3 _nextPos;
	/// <summary>
	/// Index of the step being travelled toward; it counts down instead of up while _pong is set.
	/// </summary>
	protected int _moveIndex;
	protected int _lastMoveIndex;
	protected Animation _myAnimation;
	protected bool _pong = false;
	
	/// <summary>
	/// Displacement applied on the last tick; subclasses read its direction when choosing an idle
	/// animation.
	/// </summary>
	protected Vector3 lastMoveVector = Vector3.zero;
	/// <summary>
	/// On the owner these hold the last values sent, so an unchanged platform sends nothing; on
	/// other clients they hold the values received.
	/// </summary>
	private Vector3 remotePos = Vector3.zero;
	private Quaternion remoteRot = Quaternion.identity;

	public float lerpSpeed;
	public float lerpSpeedRot;
	#endregion

	#region utility methods
	public MoveStepsContainer movesContainer
	{
		get
		{
			if (this._movesContainer == null)
			{
				this._movesContainer = GetComponentInChildren<MoveStepsContainer>();
			}
			return this._movesContainer;
		}
	}
	
	protected MoveStep[] moveSteps
	{
		get
		{
			// Builds a new array on every access, and Move reads it several times per tick.
			return GetComponentsInChildren<MoveStep>();
		}
	}
	#endregion

	#region abstract methods
	protected abstract IEnumerator ReachedEnd();
	protected abstract bool CanMove();
	protected abstract void PlayIdleAnimation();
	protected abstract IEnumerator PlayMoveAnimation(float angle);
	protected abstract bool NeedToTurn(float delta);
	#endregion
	
	#region generic methods
	protected virtual void Awake ()
	{
		_myCollider = GetComponent<BoxCollider>();
		
		_myAnimation = GetComponentInChildren<Animation>();
		
		// With no MoveStep children Reset leaves every field at its default, so the platform never
		// starts on its own.
		Reset();
		
		StartCoroutine(Move());
	}
	
	void OnCollisionEnter(Collision col)
	{
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();
		
		if (controller == null || controller.isRemotePlayer)
			return;

		// only activate on top-down collision
		if (Vector3.Angle(col.contacts [0].normal, Vector3.down) < 45) {
			// Only the local player's client sends this, and the player is parented to the
			// platform so it rides along; -1 stands where Block_Switch passes its own view ID.
			this.photonView.RpcSecure ("RPC_Activate", PhotonTargets.All, true, -1);
			col.gameObject.transform.parent = this.transform;
		}
	}

	void OnCollisionExit(Collision col)
	{
		PlayerController controller = col.gameObject.GetComponent<PlayerController> ();

		if (controller == null || controller.isRemotePlayer)
			return;

		// The player is unparented in every mode, but only MoveOnStay platforms stop when the
		// player steps off.
		col.gameObject.transform.parent = null;
		
		if (this.moveActivation == MoveActivationMode.MoveOnStay) {
			this.photonView.RpcSecure ("RPC_Deactivate", PhotonTargets.All, true);
		}
	}
	
	protected virtual void Reset()
	{
		if (moveSteps.Length > 0)
		{
			if (moveActivation == MoveActivationMode.ActivateOnStart)
			{
				_moving = true;
			}
			_moveIndex = 0;
			_delayBeforeMove = moveStartDelay;
			// Starting with _nextPos at the current position makes the first Move pass count step
			// 0 as reached, so the first leg heads to step 1.
			_nextPos = transform.position;
		}
	}
	
	private void Stop()
	{
		_moving = false;
		// Restores the start delay so the next activation waits again before moving.
		_delayBeforeMove = moveStartDelay;
		PlayIdleAnimation();
	}
	
	private IEnumerator Move()
	{
		lastMoveVector = Vector3.zero;

		while(true)
		{
			while (!photonView.isMine)
			{
				// Each fixed step closes a share of the gap equal to fixedDeltaTime times
				// lerpSpeed; with 0.02 and 10 that is 20 percent.
				transform.position = Vector3.Lerp(transform.position, this.remotePos, Time.fixedDeltaTime * this.lerpSpeed);
				transform.rotation = Quaternion.Lerp(transform.rotation, this.remoteRot, Time.fixedDeltaTime * this.lerpSpeedRot);
				
				yield return new WaitForFixedUpdate();
			}
			
			while (!CanMove())
			{
				yield return new WaitForFixedUpdate();
			}
			
			if (_delayBeforeMove > 0)
			{
				yield return new WaitForSeconds(_delayBeforeMove);
				_delayBeforeMove = 0;
			}
			
			Vector3 currentPos = transform.position;

			bool repeat = false;
			bool oneTimeEnded = false;
			
			// Unity's Vector3 equality allows a tiny tolerance, and the clamp below makes the last
			// tick land on _nextPos, so arrival is detected.
			if (currentPos == _nextPos)
			{
				if (moveSteps[_moveIndex].rotateWhenReached)
				{
					float targetRot = moveSteps[_moveIndex].rotation;
					yield return StartCoroutine(TurnTo(targetRot));
				}
				
				// increase move index
				_lastMoveIndex = _moveIndex;
				_moveIndex += (_pong) ? -1 : 1;
				
				switch (moveMode)
				{
				case PlatformMoveMode.OneTime:
					// OneTime ends here: the platform stays at the last step while the index
					// returns to 0, and oneTimeEnded skips picking a new target.
					if (_moveIndex >= moveSteps.Length)
					{
						Stop();
						yield return StartCoroutine(ReachedEnd());
						oneTimeEnded = true;
						_moveIndex = 0;
						if (switchResetMode == SwitchResetMode.ResetAtEnd)
						{
							ResetRelatedSwitches();
						}
					}
					break;
					
				case PlatformMoveMode.PingPong:
					if (_moveIndex >= moveSteps.Length)
					{
						// With four steps (0 to 3), passing index 4 turns the platform toward step
						// 2 and sets _pong; at the start end, index -1 becomes 1.
						_moveIndex = moveSteps.Length - 2;
						_pong = !_pong;
						
						if (switchResetMode == SwitchResetMode.ResetBetweenPingPong)
						{
							Stop();
							// Setting _nextPos before pausing lets the platform, once
							// re-activated, move straight to that step without the turn and move
							// animation.
							_nextPos = moveSteps[_moveIndex].absPos;
							ResetRelatedSwitches();
						}
						else
						{
							yield return StartCoroutine(ReachedEnd());
						}
					}
					else if (_moveIndex < 0)
					{
						_moveIndex = 1;
						_pong = !_pong;
						// At the start end, ResetAtEnd also pauses the platform, not only
						// ResetBetweenPingPong.
						if (switchResetMode == SwitchResetMode.ResetBetweenPingPong || switchResetMode == SwitchResetMode.ResetAtEnd)
						{
							Stop();
							_nextPos = moveSteps[_moveIndex].absPos;
							ResetRelatedSwitches();
						}
						else
						{
							yield return StartCoroutine(ReachedEnd());
						}
					}
					break;
					
				case PlatformMoveMode.Repeat:
					if (_moveIndex >= moveSteps.Length)
					{
						// Repeat teleports back to step 0, and the repeat flag suppresses the turn
						// and move animation for that jump.
						_moveIndex = 0;
						repeat = true;
						yield return StartCoroutine(ReachedEnd());
						transform.position = moveSteps[0].absPos;
						if (switchResetMode == SwitchResetMode.ResetAtEnd)
						{
							Stop();
							_nextPos = moveSteps[0].absPos;
							ResetRelatedSwitches();
						}
					}
					break;
				}

				// The wait uses the delay of the step just left (_lastMoveIndex), not the step
				// being headed for.
				if (CanMove() && !oneTimeEnded && _moveIndex < moveSteps.Length)
				{
					_nextPos = moveSteps[_moveIndex].absPos;
					
					// wait before continuing
					float waitDuration = moveSteps[_lastMoveIndex].delay;
					if (waitDuration > 0)
					{
						PlayIdleAnimation();
						yield return new WaitForSeconds(waitDuration);
					}
					
					Vector3 route = _nextPos - currentPos;
					if (!repeat)
					{
						if (route.x != 0 || route.z != 0)
						{
							// Atan2(x, z) gives the yaw with 0 along +z; a route of (1, 0, 0)
							// gives 90.
							float angle = Mathf.Atan2(route.x, route.z) * Mathf.Rad2Deg;
							yield return StartCoroutine(PlayMoveAnimation(angle));
							yield return StartCoroutine(TurnTo(angle));
						}
					}
				}
			}
			
			if (CanMove() && !oneTimeEnded && _moveIndex < moveSteps.Length)
			{
				Vector3 route = _nextPos - currentPos;
				// Each leg uses the speed of its higher-indexed step in both directions: between
				// steps 1 and 2, forward has index 2 and the return has index 1 plus 1.
				int i = _pong ? _moveIndex + 1 : _moveIndex;
				// With speed 5 and a 0.02 second step the platform moves 0.1 per tick, but if only
				// 0.04 remains it moves 0.04, so it never overshoots.
				lastMoveVector = Vector3.ClampMagnitude(route.normalized * moveSteps[i].speed * Time.fixedDeltaTime, route.magnitude);
				transform.position += lastMoveVector;
			}
			
			yield return new WaitForFixedUpdate();
		}
	}
	
	private void ResetRelatedSwitches()
	{
		// Every switch in the scene is told; ObjectDeactivated ignores platforms that the switch
		// does not list.
		Block_Switch[] switches = FindObjectsOfType<Block_Switch>();
		for (int i = 0; i < switches.Length; ++i)
		{
			switches[i].ObjectDeactivated(this);
		}
	}
	
	protected IEnumerator TurnTo(float angle)
	{
		Quaternion rot = transform.rotation;
		float rotY = rot.eulerAngles.y;

		// the delta angle considering the target angle
		float delta = Mathf.DeltaAngle(rotY, angle);
		
		// needs to turn only if necessary
		if (!this.NeedToTurn (delta)) {
			yield break;
		}
		
		if (Mathf.Abs(delta) > 1)
		{
			// Writing the target as rotY plus delta makes the turn go the short way.
			angle = rotY + delta;
			float startTime = Time.time;
			// rotateDuration is the time for a full 360 degree turn; with a value of 2, a 90
			// degree turn takes 0.5 seconds.
			float rotDuration = rotateDuration * Mathf.Abs(delta) / 360;
			
			float t = 0;
			Vector3 startRot = transform.rotation.eulerAngles;
			while ((t = Time.time - startTime) < rotDuration)
			{
				float currentRot = Brivetia.Animation.Easing.linearTween(rotY, angle - rotY, t, rotDuration);
				transform.rotation = Quaternion.Euler(Brivetia.Utilities.GeneralUtilities.Y(startRot, currentRot));
				yield return null;
			}
			// Snaps to the exact target, because the loop stops at the last frame before
			// rotDuration.
			transform.rotation = Quaternion.Euler(Brivetia.Utilities.GeneralUtilities.Y(startRot, angle));
		}
	}
	
	public override void Activate(Block_Switch activator)
	{
		_moving = true;
	}
	
	public override void Deactivate()
	{
		Stop();
	}
	#endregion

	#region PUN stuff
	protected virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		// synchronize only position and rotation
		if (stream.isWriting)
		{
			// send only if there are changes
			if (this.transform.position != this.remotePos || this.transform.rotation != this.remoteRot)
			{
				this.remotePos = this.transform.position;
				stream.SendNext(this.remotePos);
				
				this.remoteRot = this.transform.rotation;
				stream.SendNext(this.remoteRot);
			}
		}
		else
		{
			// The reads must keep the write order: position first, then rotation.
			this.remotePos = (Vector3) stream.ReceiveNext();
			this.remoteRot = (Quaternion) stream.ReceiveNext();
		}
	}
	#endregion
}
