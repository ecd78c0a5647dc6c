/*
 * Drives one cat that patrols a horizontal band reaching four collider widths past each screen
 * edge. On random deadlines it either turns with a new step size or, while on screen, starts a
 * skull attack. After that, progress comes from tk2d animation frame events: stretch, a random
 * number of ready loops, then bend, where a bomb drops below the cat before it runs again. A treat
 * hitting a moving or ready cat sends it to sleep until a random wake time passes. Update acts
 * only while the game is running.
 */
using UnityEngine;

[RequireComponentAttribute (typeof (AudioSource))]
public class CatAtTop : MonoBehaviour {
	private enum TopCatStatus {moving, going_to_sleep, sleeping, waking_up, get_skull, ready, thorw};
	private const  float sleepingCatWakeupBaseValue = 0.5f;
	private tk2dSpriteAnimator anim;
	private Transform trans;
	float screenWidth;
	private float moveRangeOutScreenAmt; //cat can go this much off screen on both sides
	private float moveRangeLeft;
	private float moveRangeRight;
	private float moveDirection = 1; //1 for right, -1 for left
	/// <summary>
	/// Multiplies catMoveSpeed; it is rerolled to between 1/20 and 1/8 of the screen width, e.g.
	/// screen width 16 gives 0.8 to 2.
	/// </summary>
	private float moveStepSize = 1;
	private TopCatStatus catStatus;
	/// <summary>
	/// Time.time deadline for the next PickAction; it starts at 0, so the first running Update
	/// picks at once.
	/// </summary>
	private float actionPickTimer;
	private float catMoveSpeed;
	private float bombDroupYAdjustment;
	private int numberOfReadyAnimations;
	private float sleepingCatWakeupTime;
	private int minimumSkullSwings;
	private int maximumSkullSwings;
	public AudioClip skullDropSound;
	public AudioClip skullLoadSound;
	public AudioClip catPurringSound;
	
	private float catYPositionShiftPercentage = 0.5f;
	
	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dSpriteAnimator>();
		// Assignment replaces any earlier handler; the attack and sleep sequences move on only
		// through these frame events.
		anim.AnimationEventTriggered = AnimationEventDelegate;
		catMoveSpeed = GameDataManager.current.CatMovingSpeed();
		minimumSkullSwings = GameDataManager.current.CatMinimumSkullSwings();
		maximumSkullSwings = GameDataManager.current.CatMaximumSkullSwings();
		// Must be read before CalculateMoveStepSize, which derives the step from it.
		screenWidth = CameraZoom.GetScreenWidth();
		CalculateMoveStepSize();
		trans = gameObject.transform;
		catStatus = TopCatStatus.moving;
		// Example: collider width 0.5 gives 2, so the cat turns at x -2 and at screenWidth + 2.
		moveRangeOutScreenAmt = trans.collider.bounds.size.x * 4;
		moveRangeLeft = -moveRangeOutScreenAmt;
		moveRangeRight = screenWidth + moveRangeOutScreenAmt;
		bombDroupYAdjustment = trans.collider.bounds.size.y / 2;
		// Heads right only when starting at or past the left limit; any other start sends it left
		// first.
		if (trans.position.x <= moveRangeLeft) {
			moveDirection = 1;
		}
		else {
			moveDirection = -1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (GameStatusManager.current.IsGameRunning()) {
			if (catStatus == TopCatStatus.moving) {
				// The pick may switch to get_skull, but the move below still runs this frame
				// because the status test was already passed.
				if (actionPickTimer < Time.time) {
					PickActionTime();
					PickAction();
				}
				// Per-frame step is direction × deltaTime × catMoveSpeed × moveStepSize, e.g. 1 ×
				// 0.02 × 2 × 1.5 = 0.06 units right.
				trans.position += new Vector3 (moveDirection * Time.deltaTime * catMoveSpeed * moveStepSize, 0.0f, 0.0f);
				// Turning happens only after a limit is crossed, so the cat can overshoot by one
				// frame's step.
				if (trans.position.x < moveRangeLeft) {
					moveDirection = 1;
				}
				else if (trans.position.x > moveRangeRight) {
					moveDirection = -1;
				}
			}
			else if (catStatus == TopCatStatus.sleeping) {
				// The deadline is set on sleep_comp; the wakeup clip's wakeup_comp event returns
				// the cat to moving.
				if (sleepingCatWakeupTime < Time.time) {
					StopPurringSound();
					catStatus = TopCatStatus.waking_up;
					anim.Play("wakeup");
				}
			}
		}
		else {
			anim.Stop();
		}
	}
	
	void PickActionTime() {
		actionPickTimer = Time.time + Random.Range(GameDataManager.current.CatActionChangeMinTime(), GameDataManager.current.CatActionChangeMaxTime());	
	}
	
	void CalculateMoveStepSize() {
		moveStepSize = Random.Range(screenWidth/20, screenWidth/8);
	}

	void PickAction() {
		// Integer Random.Range excludes its max, so pick is 1 to 99; with attack possibility 30,
		// picks 1 to 29 attack, and only while x is strictly between 0 and screenWidth.
		int pick = Random.Range(1, 100);
		if (catStatus != TopCatStatus.get_skull && pick < GameDataManager.current.CatAttackPossibility() && trans.position.x > 0 && trans.position.x < screenWidth) {
			catStatus = TopCatStatus.get_skull;
		}
		else {
			// Picks 1 to 39 reverse and reroll the step; the rest keep both.
			pick = Random.Range(1, 100);
			if (pick < 40) {
				moveDirection = moveDirection * -1;
				CalculateMoveStepSize();
			}
			catStatus = TopCatStatus.moving;
		}
	}

	void CalculateCatWakeupTime() {
		sleepingCatWakeupTime = Time.time + Random.Range(GameDataManager.current.CatWakupTimeMin(), GameDataManager.current.CatWakupTimeMax());
	}	
	
	/// <summary>
	/// Each branch needs both the event name and the expected status, so an event arriving in
	/// another status is ignored.
	/// </summary>
	private void AnimationEventDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int frameNo){
		tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
		if (frame.eventInfo.Equals("running_completed") && catStatus == TopCatStatus.get_skull) {
			anim.Play("stretch");
			audio.PlayOneShot(skullLoadSound, 0.2f);
		}
		else if (frame.eventInfo.Equals("running_completed") && catStatus == TopCatStatus.going_to_sleep) {
			// A treat taken while running waits for running_completed before go_to_sleep plays.
			anim.Play("go_to_sleep");
		}
		else if (frame.eventInfo.Equals("sleep_comp") && catStatus == TopCatStatus.going_to_sleep) {
			// The wake deadline counts from the end of the sleep animation, not from the treat.
			catStatus = TopCatStatus.sleeping;
			CalculateCatWakeupTime();
		}
		else if (frame.eventInfo.Equals("wakeup_comp") && catStatus == TopCatStatus.waking_up) {
			PickActionTime();
			catStatus = TopCatStatus.moving;
			anim.Play("running");
		}
		else if (frame.eventInfo.Equals("stretch_comp") && catStatus == TopCatStatus.get_skull) {
			anim.Play("ready");
			SetNumberOfReadyAnimations();
			catStatus = TopCatStatus.ready;
		}
		else if (frame.eventInfo.Equals("ready_comp") && catStatus == TopCatStatus.ready) {
			// Example: a count of 2 makes the second ready_comp play bend.
			numberOfReadyAnimations--;
			if (numberOfReadyAnimations <= 0) {
				anim.Play("bend");
				catStatus = TopCatStatus.thorw;
			}
		}
		else if (frame.eventInfo.Equals("ready_comp") && catStatus == TopCatStatus.going_to_sleep) {
			// A treat taken during ready turns the next ready_comp into go_to_sleep.
			anim.Play("go_to_sleep");
		}
		else if (frame.eventInfo.Equals("bend_droup") && catStatus == TopCatStatus.thorw) {
			audio.PlayOneShot(skullDropSound, 0.2f);
			// The bomb spawns half a collider height below the cat, on the moving objects' plane.
			GameController.current.DroupBomb(new Vector3(trans.position.x, trans.position.y - bombDroupYAdjustment, GameController.movingZPlane));
		}
		else if (frame.eventInfo.Equals("bend_up") && catStatus == TopCatStatus.thorw) {
			PickActionTime();
			catStatus = TopCatStatus.moving;
			anim.Play("running");
		}
	}	
	
	void SetNumberOfReadyAnimations() {
		// Integer Random.Range excludes its max, hence +1; min 2 and max 4 give 2, 3 or 4 loops.
		numberOfReadyAnimations = Random.Range(minimumSkullSwings, (maximumSkullSwings + 1));	
	}
	
	float GetCatSpeed() {
		return moveStepSize;
	}
	
	float GetCatDirection() {
		return moveDirection;
	}
	
	void PlayPurringSound() {
		// The purr takes the clip slot, which RestartCatAudio replays; one-shot sounds don't use
		// that slot.
		audio.clip = catPurringSound;
		audio.loop = true;
		audio.volume = 0.1f;
		audio.Play();
	}
	
	void StopPurringSound() {
		// Clearing the clip keeps RestartCatAudio from replaying the purr after waking; loop goes
		// off and volume back to full.
		audio.Stop();
		audio.clip = null;
		audio.loop = false;
		audio.volume = 1;
	}
	
	public void PauseCatAudio() {
		if (audio.isPlaying) {
			audio.Pause();
		}
	}
	
	public void RestartCatAudio() {
		if (audio.clip != null) {
			audio.Play();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag.Equals("tag_CatTreat")) {
			// A treat hitting a cat in any other status is left in place.
			if (catStatus == TopCatStatus.moving || catStatus == TopCatStatus.ready) {
				Destroy(other.gameObject);	
				catStatus = TopCatStatus.going_to_sleep;
				PlayPurringSound();
			}
		}
		else if(other.gameObject.tag.Equals("tag_TopCat")) {
			if(catStatus!= TopCatStatus.moving) return;
			CatAtTop otherCatScript = other.gameObject.GetComponent<CatAtTop>();
			// Turns when its step is larger than the other cat's or the other cat isn't moving,
			// and only while on screen; two moving cats with equal steps both keep going.
			if ((moveStepSize > otherCatScript.GetCatSpeed() || otherCatScript.catStatus != TopCatStatus.moving) && 
			    trans.position.x >= 0 && trans.position.x <= screenWidth) {
				moveDirection = moveDirection * -1;
			}
		}
	}
	
	public Transform GetTrans(){
		return trans;
	}
}
