/*
 * Drives one player character: reads that player's inputs, moves and turns a Rigidbody, keeps a
 * small state machine in PlayerState, and plays the animation clip and dust effect that match that
 * state. Level_Manager calls UpdatePlayer each frame, which picks one branch: sliding to a stop,
 * walking to an end point, normal input, or the survival-mode auto-run that jumps over what a
 * sphere cast finds ahead. Collision callbacks and FixedUpdate keep the shared _onGround flag
 * current. Coroutines later set timed states back to NONE. Remote copies are switched off through
 * SetAsRemotePlayer, and deaths are broadcast over Photon before any local change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brivetia.Managers;

public class PlayerController : MonoBehaviour
{
	//-----------------------------------------
	// [Public Variables]
	//-----------------------------------------
	public int playerNo = 0;
	/// <summary>
	/// playerNo 0 selects the Player1 and Tempo input bindings; any other value selects the Player2
	/// and Chubbs bindings.
	/// </summary>
	public e_Character characterName;
	public enum e_State { IDLE, RUN, JUMP, FALLING, SLIDE, DIE, VICTORY, POKE, SKIDDING, NONE }
	public enum DeathCause { Obstacle, Drown }
	public e_State PlayerState = e_State.IDLE;
	public List<AnimationClip> AnimationList = new List<AnimationClip>();
	
	public float moveSpeed = 12.5f;
	public float acceleration = 12.5f;
	public float rotateSpeed = 10.5f;
	public float JumpHeight = 7.5f;
	public float jumpOppositionalForce = -0.5f;
	public float maxStepOverHeight = 0.1f;
	
	private float _currentMoveSpeed = 0;
	private bool _knocked = false;
	private Vector3 _skidDirection;
	
	public Transform angryPoint;
	public float angryDistance;
	public float angryIdleTime;
	private bool _angry = false;
	private float _lastActive;
	
	public Vector3 endPointPos;
	public bool movingToEndPoint = false;
	public bool reachedEndPoint = false;
	[SerializeField] private bool _onGround = false;
	[SerializeField] private bool _jumpKeyDown = false;
	public bool isSliding = false;
	
	private Animation _animActor;
	/// <summary>
	/// Maps each dust prefab to the one instance made from it under tfmDustPoint, so changing tiles
	/// reuses instances instead of creating new ones.
	/// </summary>
	private Dictionary<ParticleSystem, ParticleSystem> _particleDust = new Dictionary<ParticleSystem, ParticleSystem>();
	public Transform tfmDustPoint;
	private ParticleSystem _currentParticleDust;
	private ParticleSystem _defaultPfbDust;
	private CapsuleCollider _charCollider;
	public AudioSource sfx_Footsteps;
	public AudioSource sfx_Jump;
	public AudioSource sfx_Slide;
	[MultilineAttribute(3)]
	public string[] levelCompleteSpeech = new string[0];
	public SkinnedMeshRenderer PlayerMeshRenderer;
	
	private EquipToCharacter _equipment;
	/// <summary>
	/// Fetched on first use and then cached.
	/// </summary>
	private EquipToCharacter equipment {
		get {
			if (_equipment == null) {
				_equipment = GetComponent<EquipToCharacter>();
			}
			return _equipment;
		}
	}
	
	private Multiplay_Player multiplay;

	public bool isRemotePlayer {
		get;
		private set;
	}

	//-----------------------------------------
	// [~Setup~]
	//-----------------------------------------
	//-----------------------------------------
	// ~ Start ~
	//-----------------------------------------
	void Start() {

		multiplay = GetComponent<Multiplay_Player>();

		//--Level Manager
		if (Level_Manager.Instance != null)
		{
			//--Assign Player Instance
			Level_Manager.Instance.AddPlayer(this);
			
			//--Load Default Dust from Level Manager
			if(Level_Manager.Instance.IsSurvivalMode){
				// In survival mode the dust follows the block type; otherwise levels below 10 get
				// wood dust and all others get stone.
				_defaultPfbDust = Resources.Load<ParticleSystem>(string.Format("Prefabs/Effects/Dust/Dust{0}", SurvivalSettings.GetBlockType()));
			}else{
				if(LevelSettingsBehaviour.instance.level<10){
					_defaultPfbDust = Resources.Load<ParticleSystem>("Prefabs/Effects/Dust/DustWood");
				}else{
					_defaultPfbDust = Resources.Load<ParticleSystem>("Prefabs/Effects/Dust/DustStone");
				}
			}
			SetDustParticle(_defaultPfbDust);
		}
		
		//--Set Anim State to Idle Default
		PlayerState = e_State.IDLE;
		
		//--Populate AnimationList
		_animActor = GetComponentInChildren<Animation>();
		// The Add order must match e_State from IDLE to SKIDDING, because PlayAnimations and the
		// coroutines index this list with (int)PlayerState. NONE, value 9, has no clip.
		AnimationList.Add(_animActor.GetClip("anim_IDLE"));
		AnimationList.Add(_animActor.GetClip("anim_WALK"));
		AnimationList.Add(_animActor.GetClip("anim_JUMP"));
		AnimationList.Add(_animActor.GetClip("anim_FALL"));
		AnimationList.Add(_animActor.GetClip("anim_ROLL"));
		AnimationList.Add(_animActor.GetClip("anim_DEATH"));
		AnimationList.Add(_animActor.GetClip("anim_VICTORY"));
		AnimationList.Add(_animActor.GetClip("anim_POKE"));
		AnimationList.Add(_animActor.GetClip("anim_SKID"));

		_charCollider = GetComponent<CapsuleCollider>();
		
		// Only the run clip is sped up, to 2.5 times normal.
		_animActor[AnimationList[(int)e_State.RUN].name].speed = 2.5f;
		
		// Dust starts switched off and is turned on by StateChange once the player runs or slides.
		if (_currentParticleDust) _currentParticleDust.enableEmission = false;
		
		// With the silhouette setting on, all materials are kept; with it off, only the first
		// material is kept.
		if( PlayerMeshRenderer && PlayerMeshRenderer.materials.Length > 1) {
			if(PlayerPrefsX.GetBool("SilhouetteEnabled", true)){
				return;
			}{
				Material mat = PlayerMeshRenderer.materials[0];
				PlayerMeshRenderer.materials = new Material[] {mat};
			}
		}
	}

	/// <summary>
	/// While jump stays held and upward speed is above 5, each physics step adds
	/// jumpOppositionalForce to vertical velocity. With the default of -0.5, a 7.5 launch drops by
	/// 0.5 per step until it reaches 5 or the button is released.
	/// </summary>
	void FixedUpdate(){
		if( _jumpKeyDown ){
			//We're still adding force if the can press jump
			if( rigidbody.velocity.y > 5f ){
				rigidbody.velocity += new Vector3(0,jumpOppositionalForce,0);
			}
		}
		if( _onGround ){
			//If we are on ground, and we've been ground we are definitely no longer on ground
			if( Mathf.Abs(rigidbody.velocity.y) > 1 ){
				_onGround = false;
			}
		}
	}
	
	public void EnableMove(bool enableMovement)
	{
	}
	
	//-----------------------------------------
	// [Updates]
	//-----------------------------------------
	//-----------------------------------------
	// ~ UpdatePlayer ~
	//-----------------------------------------
	///	Update called form Level_Manager Script
	public void UpdatePlayer()
	{
		//[Exceptions]
		if( isRemotePlayer ) return;
		// UpdatePlayer is public and called from outside, so disabling the component does not stop
		// it; these checks are what skip remote players, non-ingame states and finished players.
		if( Level_Manager.Instance != null &&
		    Level_Manager.Instance.Game_State != e_GameState.INGAME )
			return;

		if (reachedEndPoint)
			return;
		
		//[States]
		if (PlayerState == e_State.SKIDDING)
		{
			// A skid ends in FALLING once the player drops faster than 1, or in IDLE once total
			// speed falls below 0.3. The check compares squared values to avoid a square root.
			if (rigidbody.velocity.y < -1)
			{
				PlayerState = e_State.FALLING;
			}
			else if (rigidbody.velocity.sqrMagnitude < 0.3f * 0.3f)
			{
				PlayerState = e_State.IDLE;
			}
		}
		else if (movingToEndPoint)
		{
			Vector3 diff = endPointPos - transform.position;
			// Atan2(x, z) gives the yaw measured from +Z, which is what MoveCharacter(float)
			// expects. For example, diff (1, 0, 1) gives 0.785 rad, so the player turns to 45
			// degrees.
			float ang = Mathf.Atan2(diff.x , diff.z);
			MoveCharacter(ang);
			// Only horizontal distance counts, so a height difference cannot keep the player from
			// arriving.
			float dist = Mathf.Sqrt(diff.x * diff.x + diff.z * diff.z);
			if (dist < 0.7f)
			{
				movingToEndPoint = false;
				reachedEndPoint = true;
				Level_Manager.Instance.PlayerReachedEndpoint(this);
				// On arrival the player is snapped onto the point, turned to face 180 degrees, and
				// set to IDLE by StateChange with zero input.
				transform.position = new Vector3(endPointPos.x, transform.position.y, endPointPos.z);
				transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
				StateChange(0, 0, false, false);
			}
			else
			{
				StateChange(0, 1, false, false);
			}
		}
		else if (!_angry)
		{
			if(Level_Manager.Instance!=null && Level_Manager.Instance.IsSurvivalMode){
				// Once set, _angry is not cleared anywhere in this class. _lastActive is refreshed
				// by MoveCharacter, DoJump and DoSlide, so the idle timer measures time since the
				// last move, jump or slide.
				if( Level_Manager.Instance.GetDistanceToOtherChara(this) >= angryDistance
				    || Level_Manager.Instance.Timer - _lastActive >= angryIdleTime )
				{
					_angry = true;
					Transform angryFab = Resources.Load<Transform>("Prefabs/Effects/Angry");
					Transform instance = (Transform)Instantiate(angryFab);
					instance.parent = angryPoint;
					instance.localPosition = new Vector3(0,2.5f,0);
				}
			}
			
			//--Get Input and Poll States
			float h = GetCharacterAxisHor();
			float v = GetCharacterAxisVer();
			bool jump = GetCharacterJump();
			bool slide = GetCharacterSlide();

			//If we're holding down jump, then we should reset it once we let go.
			if( _jumpKeyDown ){
				// GetButtonDown only fires on the press frame, so release is polled here to end
				// the held-jump phase used by FixedUpdate.
				if( cInput.GetButtonUp(playerNo == 0 ? "Tempo Jump" : "Chubbs Jump") ){
					_jumpKeyDown = false;
				}
			}

			//Move character
			MoveCharacter(h, v);
			
			// Check state within another function
			StateChange(h, v, jump, slide);
			
			//Jump Ability
			DoJump(jump, true, JumpHeight);
			
			//Slide Ability
			DoSlide(slide);
		}
		
		else if (_angry )
		{
			//--Death Ray For Survival Mode
			//--Sphere Cast for Death Ray
			bool runRayDetected = false;
			MoveCharacter(0, 1);
			// The cast starts 2 units above the collider centre and looks 6 units forward with the
			// collider radius. Layer mask 1 covers only layer 0, the Default layer; a hit triggers
			// a jump.
			Ray runnerRay = new Ray(transform.position+_charCollider.center+new Vector3(0,2,0), transform.forward);
			Debug.DrawRay(transform.position+_charCollider.center, transform.forward, Color.red, 10.0f);
			RaycastHit hitData;
			//--Default layer only
			int layerMask = 1;
			if( Physics.SphereCast(runnerRay, _charCollider.radius, out hitData, 6, layerMask ) )
			{
				runRayDetected = true;
				DoJump(true, true, JumpHeight);
			}
			
			StateChange(0, 1, runRayDetected, false);
		}

		//--Play Anim
		PlayAnimations();

		//--Check State for Scripted Events
		StateEffects();
	}
	
	public void Victory()
	{
		transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
		PlayerState = e_State.VICTORY;

		PlayAnimations();
		// With integers, Random.Range excludes the upper bound, so 3 speech lines give an index
		// from 0 to 2. The array needs at least one entry.
		int randIndex = Random.Range(0, levelCompleteSpeech.Length);
		bool rightSide = false;
		PlayerController oc = Level_Manager.Instance.GetOtherPlayer(this);
		if (oc) {
			if (oc.transform.position.x < transform.position.x) {
				// The bubble goes on the right side when the other player stands at a smaller x.
				rightSide = true;
			}
		}
		Speech_Bubble.ForPlayer(this).ActivateSpeechBubble(levelCompleteSpeech[randIndex], 2.0f, rightSide);
	}
	
	//-----------------------------------------
	// ~ PlayAnimations ~
	//-----------------------------------------
	///	Play Animations method
	public void PlayAnimations()
	{
		//--Anti Falling Check
		if( PlayerState != e_State.NONE )
		{
			//--Effect init required
			_animActor.CrossFade(AnimationList[(int)PlayerState].name);
			// NONE is skipped because it has no clip. The previous animation keeps playing until
			// StateChange picks a new state.
			equipment.PlayEquipmentAnimations(PlayerState);
		}
	}
	
	//-----------------------------------------
	// [Check Player State Method]
	//-----------------------------------------
	///	Changes state depending on movement values
	void OnCollisionStay( Collision col )
	{
		//Only neccessary on floor tiles
		if( col.gameObject.tag == "Floor" )
		{
			if( col.contacts.Length < 1 ){
				return;
			}

			ContactPoint contact = col.contacts[0];
			//Get the angle of the blocks relative to our Player
			float angle = Vector3.Distance(contact.normal, transform.forward);
			if( angle > 1.8f ){
				if( _knocked )
					return;
				// The knock only happens when the gap between the tile top and the player's lowest
				// point is over maxStepOverHeight (0.1 by default), so small ledges are stepped
				// over.
				if( Mathf.Abs(col.collider.bounds.max.y-collider.bounds.min.y) > maxStepOverHeight ){
					if( Mathf.Abs(collider.bounds.min.y-col.collider.bounds.max.y) > maxStepOverHeight ){
						Vector3 forward = transform.forward.normalized;
						StartCoroutine(KnockOnTile(-forward*2));
					}
				}
			}else{
				_onGround = true;
			}
		}
	}
	
	//-----------------------------------------
	// ~ OnCollisionEnter ~
	//-----------------------------------------
	void OnCollisionEnter(Collision col)
	{
		// Contacts steeper than 45 degrees from up are walls, not tiles, and leave the dust
		// unchanged.
		ContactPoint contact = col.contacts[0];
		float angle = Vector3.Angle(contact.normal, Vector3.up);
		
		//------Check for tile collision Angle
		if (angle >= 45f)
			return;
		
		ChangeDustParticle CDP = col.gameObject.GetComponent<ChangeDustParticle>();
		if (CDP == null)
		{
			// A tile with no ChangeDustParticle goes back to the default dust. The dictionary
			// lookup relies on Start having already cached the default prefab through
			// SetDustParticle.
			if ((_defaultPfbDust != null) && (_currentParticleDust != _particleDust[_defaultPfbDust]))
				SetDustParticle(_defaultPfbDust);
		}
		else
		{
			SetDustParticle(CDP.pfbDustParticle);
		}
	}
	
	//-----------------------------------------
	// ~ SetDustParticle ~
	//-----------------------------------------
	private void SetDustParticle(ParticleSystem pfb)
	{
		// A null prefab turns off the current dust and leaves none selected.
		if (pfb == null)
		{
			SetParticleEmission(false);
			_currentParticleDust = null;
			return;
		}
		
		ParticleSystem pfbObj = null;
		if (!_particleDust.TryGetValue(pfb, out pfbObj))
		{
			pfbObj = (ParticleSystem)ParticleSystem.Instantiate(pfb);
			pfbObj.transform.parent = tfmDustPoint;
			pfbObj.transform.localPosition = Vector3.zero;
			// Each new dust instance is placed at the dust point on layer 15.
			pfbObj.gameObject.layer= 15;
			_particleDust.Add(pfb, pfbObj);
		}
		
		// The old system stops emitting before the new one starts, so only one dust effect is
		// active at a time.
		if (_currentParticleDust != null)
			SetParticleEmission(false);
		
		_currentParticleDust = pfbObj;
		SetParticleEmission(true);
	}
	
	//-----------------------------------------
	//	Timed  Coroutine Method (Knockback)
	//-----------------------------------------
	IEnumerator KnockOnTile(Vector3 velocityChange){
		if( isRemotePlayer )
			yield break;
		// For 0.25 seconds MoveCharacter ignores input and OnCollisionStay starts no new knock.
		// Collision messages still reach disabled components, so the remote check is made here.
		_knocked = true;
		rigidbody.velocity += velocityChange;
		yield return new WaitForSeconds(0.25f);
		_knocked = false;
	}
	
	public void SetParticleEmission(bool setActive) {
		if (_currentParticleDust)
			_currentParticleDust.enableEmission = setActive;
	}
	
	//-----------------------------------------
	// [Check StateEffects Method]
	//-----------------------------------------
	///	State Effects
	void StateEffects()
	{
		if( !CheckPlayerState(e_State.FALLING	) ) return;
	}
	
	
	//-----------------------------------------
	// [Effects and Changes Player Methods]
	//-----------------------------------------
	//-----------------------------------------
	// ~ StateChange ~
	//-----------------------------------------
	///	Changes states depending on conditions
	public void StateChange(float h, float v, bool jump, bool slide)
	{
		// Unity's overloaded == is true for a destroyed object, so calls that arrive after
		// destruction do nothing. DIE is final: no input changes it.
		if ((this == null)) return;
		if (CheckPlayerState(e_State.DIE)) return;
		// SLIDE set here survives the branches below because RUN and IDLE are only chosen when the
		// state is not SLIDE or JUMP. It lasts until SlideReset sets NONE.
		if (slide)
		{
			SetParticleEmission(true);
			PlayerState = e_State.SLIDE;
		}

		//If we've jumped and we're on the floor, we're in jump mode!
		//If we're not on the floor, but not jumping, we're falling now!
		//Otherwise we're walking
		if( jump && _onGround ) {
			PlayerState = e_State.JUMP;
			SetParticleEmission(false);
		}else if( !_onGround && PlayerState != e_State.JUMP ){
			PlayerState = e_State.FALLING;
			SetParticleEmission(false);
		}else{
			if (v != 0 || h != 0)
			{
				if (_onGround && !CheckPlayerState(e_State.SLIDE) && !CheckPlayerState(e_State.JUMP))
				{
					SetParticleEmission(true);
					PlayerState = e_State.RUN;
				}
			}
			else
			{
				if (_onGround && !CheckPlayerState(e_State.SLIDE) && !CheckPlayerState(e_State.JUMP))
				{
					PlayerState = e_State.IDLE;
					SetParticleEmission(false);
				}
			}
		}
	}
	
	//-----------------------------------------
	// ~ DoJump ~
	//-----------------------------------------
	///	Player Jump
	void DoJump(bool jump, bool buttonPress, float jumpHeight)
	{
		if (!jump) return;
		if (!_onGround) return;

		_lastActive = Level_Manager.Instance.Timer;
		
		// Adding velocity to find apex height
		SetYVelocity(jumpHeight);
		_onGround = false;
		// Setting this enables the FixedUpdate speed trim until UpdatePlayer sees the button
		// released.
		_jumpKeyDown = true;

		
		//--Timed Coroutine for Resetting state to None after x seconds
		StartCoroutine(JumpReset());
		
		//Play Sound
		if(!sfx_Jump.isPlaying){
			AudioManager.Instance.PlayAudioSource(sfx_Jump, 1);
		}
	}
	
	//-----------------------------------------
	// ~ DoSlide ~
	//-----------------------------------------
	///	Slide
	void DoSlide (bool slide)
	{
		// The slide is applied on the frame after the press. The press frame sets SLIDE through
		// StateChange, but returns here because slide is true. On the next frame slide is false
		// and the state is still SLIDE, so the push happens once.
		if (slide) return;
		if (!_onGround) return;
		if (PlayerState != e_State.SLIDE) return;
		
		// Prevent slide spamming
		if (isSliding) return;
		
		// Play sound
		AudioManager.Instance.PlayAudioSource(sfx_Slide, 1);
		

		_lastActive = Level_Manager.Instance.Timer;
		
		//--Slide is done on emphasising the movement with force not statically
		isSliding = true;
		// VelocityChange adds 12.5 to forward velocity at once, ignoring mass.
		rigidbody.AddForce(transform.forward*12.5f, ForceMode.VelocityChange);
		
		//--Coroutined reset
		StartCoroutine(SlideReset());
	}
	
	//-----------------------------------------
	// Effects and Changes Player Timed Methods
	//-----------------------------------------
	//-----------------------------------------
	// ~ SlideReset Coroutine ~
	//-----------------------------------------
	///	Reverts state back after slide finished
	IEnumerator SlideReset()
	{
		// The wait is the slide clip length minus 0.1 seconds. Horizontal velocity is then zeroed
		// so the slide does not carry on.
		yield return new WaitForSeconds(AnimationList[(int)e_State.SLIDE].length - 0.1f);
		PlayerState = e_State.NONE;
		rigidbody.velocity = new Vector3(0, rigidbody.velocity.y, 0);
		isSliding = false;
	}
	
	//-----------------------------------------
	// ~ JumpReset Coroutine ~
	//-----------------------------------------
	///	Reverts state back after jump finished
	IEnumerator JumpReset()
	{
		// The two waits add up to the jump clip length minus 0.2 seconds; a 1.0 second clip gives
		// 0.8 seconds.
		yield return new WaitForSeconds(AnimationList[(int)e_State.JUMP].length / 2 - 0.1f);
		yield return new WaitForSeconds(AnimationList[(int)e_State.JUMP].length / 2 - 0.1f);
		PlayerState = e_State.NONE;
	}
	
	
	//-----------------------------------------
	// [Functional Methods]
	//-----------------------------------------
	//-----------------------------------------
	// ~ MoveCharacter ~
	//-----------------------------------------
	///	Movement Actions
	void MoveCharacter(float h, float v){
		if( v == 0 && h == 0 ){
			//Reset player speed
			_currentMoveSpeed = 0;
			return;
		}

		// Atan2(h, v) makes up-input face +Z and right-input face +X; h=1, v=0 gives 90 degrees.
		float angleRads = Mathf.Atan2(h,v);
		MoveCharacter(angleRads);
	}

	void MoveCharacter(float angleRads) {
		if( _knocked )
			return;
		
		//If this is called, we'll use the xyz to determine which way this character is going to move
		_lastActive = Level_Manager.Instance.Timer;

		//--Timed Call for Footsteps
		AudioManager.Instance.PlayAudioSource(sfx_Footsteps, 1);

		//If we're not on the ground, kill the sound
		if( !_onGround ){
			AudioManager.Instance.StopAudioSource(sfx_Footsteps);
		}

		//--Get and Set Player Facing Direction
		transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, angleRads * Mathf.Rad2Deg, 0)), Time.deltaTime*rotateSpeed);
		
		//--Prevent Player from exceeding max speed
		_currentMoveSpeed = Mathf.Clamp( _currentMoveSpeed + (acceleration * Time.deltaTime), 0, moveSpeed);
		
		//--Player Displacement Forward
		rigidbody.MovePosition(rigidbody.position+_currentMoveSpeed*transform.forward*Time.deltaTime);
	}
	
	//----------------------------------------------------------------------------------------
	//-----------------------------------------
	// ~ CheckPlayerState ~
	//-----------------------------------------
	public bool CheckPlayerState(e_State state)
	{
		return PlayerState == state;
	}
	
	//-----------------------------------------
	// ~ Die ~
	//-----------------------------------------
	/// Die Method for anim and others of player
	public void Die(DeathCause cause, bool fromRPC)
	{
		// A local call only broadcasts RPC_Die to every client, this one included. The state
		// changes only when the call comes back with fromRPC set.
		if (!fromRPC)
			multiplay.photonView.RPC("RPC_Die", PhotonTargets.All, (int)cause);
		else
		{
			// Drowning skips the death clip, but the state still becomes DIE.
			if (cause != DeathCause.Drown)
				_animActor.CrossFade(AnimationList[(int)e_State.DIE].name);
			PlayerState = e_State.DIE;
			Level_Manager.Instance.deadCharacter = characterName;
			// Game over is not raised once the level has finished or the connection has dropped.
			if (!Level_Manager.Instance.CheckGameState(e_GameState.FINISH) && !Level_Manager.Instance.CheckGameState(e_GameState.Disconnected))
			Level_Manager.Instance.ChangeGameState(e_GameState.GAMEOVER);
		}
	}
	
	public void SetAsRemotePlayer(bool b){
		isRemotePlayer = b;
		// Turning off the component stops Unity's own callbacks such as FixedUpdate. A kinematic
		// body lets Multiplay_Player, enabled only for remote copies, place the character instead
		// of physics.
		enabled = !b;
		rigidbody.isKinematic = b;
		Multiplay_Player mp = GetComponent<Multiplay_Player>();
		mp.enabled = b;
	}
	
	void SetYVelocity(float newY)
	{
		this.rigidbody.velocity = new Vector3(rigidbody.velocity.x, newY, rigidbody.velocity.z);
	}
	
	private float GetCharacterAxisHor()
	{
		return cInput.GetAxis(playerNo == 0 ? "Player1_Horizontal" : "Player2_Horizontal");
	}
	
	private float GetCharacterAxisVer()
	{
		return cInput.GetAxis(playerNo == 0 ? "Player1_Vertical" : "Player2_Vertical");
	}

	private bool GetCharacterJump() {
		return cInput.GetButtonDown(playerNo == 0 ? "Tempo Jump" : "Chubbs Jump");
	}
	private bool GetCharacterSlide() {
		return cInput.GetButtonDown(playerNo == 0 ? "Tempo Slide" : "Chubbs Slide");
	}
	//-----------------------------------------
	// [SKID CONTROLLER]
	//-----------------------------------------
	public void Skid(float skidSpeed)
	{
		if (PlayerState == e_State.DIE)
			return;

		if (PlayerState == e_State.JUMP)
			return;
		
		//--Skid Toward Player Forward
		_skidDirection = transform.forward;
		// The push is scaled by deltaTime, so skidSpeed works as a rate per second. Skids are
		// ignored while dead or jumping.
		rigidbody.velocity += _skidDirection * skidSpeed * Time.deltaTime;
		PlayerState = e_State.SKIDDING;
	}
	
	//-----------------------------------------
	// ~ characterGotEndPos ~
	//-----------------------------------------
	///Player Moving
	public void MoveToEndPoint(CharacterEndPoint ep) {
		// Only the target is stored here; UpdatePlayer then walks the player there frame by frame.
		endPointPos = ep.transform.position;
		movingToEndPoint = true;
		reachedEndPoint = false;
	}
}
