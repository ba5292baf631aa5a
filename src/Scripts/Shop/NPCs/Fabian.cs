/*
 * Drives a shopkeeper's Animator. He cycles random idle animations and falls asleep after
 * sleepAfter seconds without KeepAwake being called. He also plays step, select, buy and exit
 * triggers. OnFallAsleep and OnWokeUp report sleep and waking. Stepping keeps him awake, and
 * BuyItem decides which exit animation plays.
 */
using UnityEngine;

public class Fabian : MonoBehaviour {

	private Animator animator;

	private int idle;

	private float lastIdleTime;

	/// <summary>
	/// Set by BuyItem and not cleared in this class.
	/// </summary>
	private bool madePurchase;

	private bool sleeping;

	public float sleepAfter = 12f;

    public delegate void FabianEventDelegate();

    public event FabianEventDelegate OnFallAsleep;
    public event FabianEventDelegate OnWokeUp;

	void Awake () {
		this.animator = this.GetComponent<Animator>();
		this.lastIdleTime = Time.time;
		this.NextIdle();
	}
	
	void Update () {
		// Runs once per sleep, because sleeping blocks the check until WakeUp clears it. With the
		// default 12, he sleeps 12 s after Awake or the last KeepAwake.
		if(!this.sleeping && (Time.time - lastIdleTime) >= this.sleepAfter) {
			this.animator.SetBool("Sleep", true);
			this.sleeping = true;
            if(OnFallAsleep != null) {
                OnFallAsleep();
            }
		}
	}

	private void OnIdleComplete() {
		this.NextIdle();
	}

	private void NextIdle() {

		var _idle = this.idle;

		// Redraws until the value differs from the current one. Range(1, 4) on ints gives 1 to 3,
		// so the new idle is one of the other two. At Awake idle is 0, so the first draw always
		// passes.
		while(_idle == this.idle) {
			_idle = UnityEngine.Random.Range(1, 4);
		}

		this.idle = _idle;
		this.animator.SetInteger("Idle", _idle);
	}

	public void KeepAwake() {
		if(this.sleeping) {
			// Waking also resets the timer, so one call either wakes him or postpones sleep.
			this.WakeUp();
		} else{
			this.lastIdleTime = Time.time;
		}
	}

	private void WakeUp() {
		this.NextIdle();
		this.sleeping = false;
		this.animator.SetBool("Sleep", false);
		this.lastIdleTime = Time.time;
        if(OnWokeUp != null) {
            OnWokeUp();
        }
	}

	public void StepLeft() {
		this.animator.SetTrigger("SelectLeft");
		KeepAwake();
		// Draws a fresh idle after the step even if waking already picked one.
		NextIdle();
	}

	public void StepRight() {
		this.animator.SetTrigger("SelectRight");
		KeepAwake();
		NextIdle();
	}

	public void SelectItem() {
		this.animator.SetTrigger("Select");
	}

	public void BuyItem() {
		this.animator.SetTrigger("Buy");
		this.madePurchase = true;
	}

	public void Exit() {
		if(this.madePurchase) {
			this.animator.SetTrigger("Exit_Purchase");
		} else{
			this.animator.SetTrigger("Exit_NoPurchase");
		}
	}

}
