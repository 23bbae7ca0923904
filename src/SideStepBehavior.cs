/*
 * Moves a seated person one seat sideways, to the right when target is "Right" and otherwise to
 * the left. When within the simulation manager's noAnimDistance of the player, it fires the
 * SideStep animation trigger. Farther away, the animator is switched off and the transform is
 * interpolated over sideStepDuration. While the neighbouring seat is taken, the person settles
 * onto their current seat and may pass their unusable exits to its occupant. The capsule collider
 * radius is shrunk to 0.1 for the whole behavior and restored when it completes or is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SideStepBehavior : MelmevelBehavior {

	bool completeAfterMoving;
	Person person;
	Animator myAnimator;
	float movementDelay;
	float timeSinceFree;

	Transform nextSeatTransform;
	bool useAnimation;
	/// <summary>
	/// Holds -1 while no interpolated move is running; otherwise it counts down from
	/// sideStepDuration to below zero.
	/// </summary>
	float movementTime; // Precision: Seconds / 1s
	private float adjustmentTime; //Precision: percentage * 100

	const float sideStepDuration = 1f;
	Vector3 startPosition;
	Quaternion startRotation;
	private float adjustmentMultiplier;
	private bool animationRequested;

	private CapsuleCollider myCapsuleCollider;
	private float originalRadius;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;
		animationRequested = false;
		person = GetComponent<Person>();
		myAnimator = GetComponent<Animator>();
		movementDelay = UnityEngine.Random.Range(.05f, .1f);
		// A delay between 0.05 and 0.1 gives 1/delay between 10 and 20, so the multiplier comes
		// out as 5 for every delay in that range.
		adjustmentMultiplier = Mathf.Min(1 / movementDelay, 5);
		timeSinceFree = 0;
		Transform playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		float distanceToPlayer = Utils.FloorDistance(playerTransform.position, this.transform.position);
		useAnimation = distanceToPlayer <= SimulationManager.simulationManagerInstance.noAnimDistance;
		myAnimator.enabled = useAnimation;
		movementTime = -1;
		startPosition = this.transform.position;
		startRotation = this.transform.rotation;
		adjustmentTime = 0;
		myCapsuleCollider = GetComponent<CapsuleCollider>();
		originalRadius = this.myCapsuleCollider.radius;
		myCapsuleCollider.radius = .1f;
	}

	// Update is called once per frame
	void Update () {

		if (useAnimation) {
			// animationRequested stops a second StartAnimation coroutine from starting while the
			// first waits for the idle state.
			if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("SideStep" + target) && !myAnimator.IsInTransition(0) && !animationRequested) {
				ChooseNextSeatOrComplete ();
			}
		} else {
			if (movementTime < 0) {
				ChooseNextSeatOrComplete ();
			} else {
				movementTime -= Time.deltaTime;
				// The blend factor is (1 - movementTime) / 1, so 0.25 s left gives 0.75. Once
				// movementTime drops below zero, the next frame completes because
				// completeAfterMoving is set.
				this.transform.position = Vector3.Lerp (startPosition, nextSeatTransform.position, (sideStepDuration - movementTime) / sideStepDuration);
				this.transform.rotation = Quaternion.Lerp (startRotation, nextSeatTransform.rotation, (sideStepDuration - movementTime) / sideStepDuration);
			}
		}
	}

	private void ChooseNextSeatOrComplete() {
		if (completeAfterMoving)
		{
			myCapsuleCollider.radius = originalRadius;
			completed = true;
		}
		else
		{
			Seat nextSeat;
			if (target == "Right"){
				nextSeat = person.GetSeatOnRight();
			}else{
				nextSeat = person.GetSeatOnLeft();	
			}
			// With no neighbouring seat, the person waits and checks again next frame.
			if (nextSeat == null)
			{
				return;
			}
			if (nextSeat.free)
			{
				// timeSinceFree only grows while the seat stays free, and restarts once it is taken
				// again.
				timeSinceFree += Time.deltaTime;
				if (timeSinceFree >= movementDelay){
					if (useAnimation) {
						myAnimator.SetInteger("IdleVariant", 0);
						animationRequested = true;
						StartCoroutine (StartAnimation (nextSeat));
					} else {
						startPosition = this.transform.position;
						startRotation = this.transform.rotation;
						movementTime = sideStepDuration;
						completeAfterMoving = true;
						// The seat is assigned at the start of the move, not at its end.
						person.AssignSeat(nextSeat);
						nextSeatTransform = nextSeat.gameObject.transform;
					}
				}else{
					AdjustPositionAndRotationOnSeat();
				}
			}
			else
			{
				timeSinceFree = 0;
				if (useAnimation) {
					SetIdleVariant();
				}
				AdjustPositionAndRotationOnSeat();
				//If a passenger encounters another passenger that has found an unusable exit,
				//they also start their guide simulation
				if (SimulationManager.simulationManagerInstance is SimulationManagerForMG && person.unusableExits.Count > 0)
				{
					// Hands this person's unusable exits to the Person found under the occupied
					// seat's object.
					nextSeat.gameObject.GetComponentInChildren<Person>().ListenUnusableExits(person.unusableExits);
				}
			}
		}
	}

	private void SetIdleVariant() {
		// Values 0–19, 20–39 and 40–59 select variants 1, 2 and 3; values 60–99 select -1.
		int idle = UnityEngine.Random.Range (0, 100);
		if (idle < 20) {
			myAnimator.SetInteger ("IdleVariant", 1);
		} else if (idle < 40) {
			myAnimator.SetInteger ("IdleVariant", 2);
		} else if (idle < 60) {
			myAnimator.SetInteger ("IdleVariant", 3);
		} else {
			myAnimator.SetInteger ("IdleVariant", -1);
		}
	}

	private void AdjustPositionAndRotationOnSeat() {
		// Grows by 5 per second of waiting, so the Lerp reaches the seat pose after about 0.2 s
		// and then stays clamped there.
		this.adjustmentTime += adjustmentMultiplier * Time.deltaTime;
		this.transform.position = Vector3.Lerp(startPosition, person.GetCurrentSeat().gameObject.transform.position, this.adjustmentTime);
		this.transform.rotation = Quaternion.Lerp(startRotation, person.GetCurrentSeat().gameObject.transform.rotation, this.adjustmentTime);
	}

	public override void SafelyDestroy() {
		this.myCapsuleCollider.radius = originalRadius;
		if (useAnimation) {
			myAnimator.SetInteger("IdleVariant", 0);
		}
		base.SafelyDestroy ();
	}

	/// <summary>
	/// Waits for IdleOnSeatBlockStill before the trigger, then assigns the new seat.
	/// </summary>
	IEnumerator StartAnimation(Seat nextSeat){
		while (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleOnSeatBlockStill")) {
			yield return null;
		}
		myAnimator.SetTrigger ("SideStep" + target);
		completeAfterMoving = true;
		animationRequested = false;
		person.AssignSeat(nextSeat);
	}
}
