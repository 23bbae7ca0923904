/*
 * Moves a passenger from an aisle into the seat block on the side named by target. Early frames
 * look for the first current aisle that is not full width and ask the passenger for the seat on
 * that side. For a user passenger they also work out an aligned start pose. Once that seat is
 * free, the passenger is assigned to it and StartStep runs. StartStep aligns a user passenger,
 * waits for Locomotion.Idle and fires the SideStep trigger. While the clip plays, Update blends
 * the local pose toward zero. The following idle frame completes the behavior, snapping a user
 * onto the seat and restoring controls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StepOnSeatBlockBehavior : MelmevelBehavior {

	private bool completeAfterMoving;
	Passenger passenger;
//  Animation v2.0
	private Animator myAnimator;
	/// <summary>
	/// Stays null until a usable aisle is found, so the first Update branch retries each frame.
	/// </summary>
	private Seat destinationSeat;
	private Vector3 targetStartPosition;
    private Quaternion targetStartRotation;
	private string animationName;
	private UserControls myUserControls;
    private Transform myTransform;
    private Aisle myAisle;

    private Vector3 startPos;
    private Quaternion startRot;
	private bool isStartingToMove;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;

		passenger = GetComponent<Passenger>();
        myTransform = GetComponent<Transform>();
        
        if (passenger is UserPassenger)
        {
            myUserControls = GetComponent<UserControls>();
            if (myUserControls.enabled)
            {
                myUserControls.DisableInteraction(false);
            }
        }
		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Get destination seat
		if (destinationSeat == null)
		{
            // Get the first aisle that is not full width
            myAisle = passenger.currentAisles.Find(x => ! (x.aislePosition == Aisle.AislePosition.FullWidth) );
            // With only full-width aisles, nothing happens this frame.
            if (myAisle)
            {
                destinationSeat = passenger.GetSeatOnAisleOnSide(target, myAisle.aislePosition);

                // Animation v2.0
                if (passenger.IsFacedTowardsFront ())
                {
                    animationName = "StepOn" + target + "SeatBlockFrontFacing";
                    if (this.passenger is UserPassenger)
                    {
						// A front-facing user aligns to the aisle's x, their own height and the
						// seat's z, at identity rotation.
						targetStartPosition = new Vector3(myAisle.GetComponent<Transform>().position.x, myTransform.position.y, destinationSeat.gameObject.GetComponent<Transform>().position.z);
                        targetStartRotation = Quaternion.identity;
                    }
                } else
                {
					animationName = "StepOn" + target + "SeatBlockBackFacing";
                    if (this.passenger is UserPassenger)
                    {
						// A back-facing user uses the seat's z plus 0.5 and is turned 180 degrees
						// about the vertical axis.
						targetStartPosition = new Vector3(myAisle.GetComponent<Transform>().position.x, myTransform.position.y, destinationSeat.gameObject.GetComponent<Transform>().position.z + .5f);
                        targetStartRotation = Quaternion.Euler(0, 180, 0);
                    }
                }
            }
		}else{
			if (myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
			{
				// Uses the clip's normalizedTime as the blend factor, so at 0.5 the person is
				// halfway from startPos to the parent's origin. Values above 1 are clamped by
				// Lerp.
				transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                transform.localRotation = Quaternion.Lerp(startRot, Quaternion.identity, myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
			} else if (!isStartingToMove && !myAnimator.IsInTransition(0))
			{
				if (completeAfterMoving) {
					if (passenger is UserPassenger && myUserControls.enabled)
					{
						myTransform.position = destinationSeat.gameObject.transform.position;
						myTransform.rotation = Quaternion.identity;
						myUserControls.EnableInteraction();
					}
					completed = true;
				}
				else
				{
					// An occupied destination makes the passenger wait and check again next frame.
					if (destinationSeat.free) {
						
						// The starting local pose is recorded after the assignment, because the
						// Update blend uses it.
						passenger.AssignSeat (destinationSeat);
						startPos = transform.localPosition;
						startRot = transform.localRotation;
						StartCoroutine (StartStep ());
					}
				}
			}
		}
	}

	IEnumerator StartStep() {
		isStartingToMove = true;
		if (passenger is UserPassenger)
		{
            float time = 0;
            Vector3 upStartPos = myTransform.position;
            Quaternion upStartRot = myTransform.rotation;
            // Runs until the user is within 0.1 units and 5 degrees of the target pose. SmoothStep
            // reaches 1 at 0.5 s and then stays there.
            while(Vector3.Distance(myTransform.position, targetStartPosition) > .1f || Quaternion.Angle(myTransform.rotation, targetStartRotation) > 5)
            {
				float alpha = Mathf.SmoothStep(0, 1, time/ .5f);
                myTransform.position = Vector3.Lerp(upStartPos, targetStartPosition, alpha);
                myTransform.rotation = Quaternion.Lerp(upStartRot, targetStartRotation, alpha);
                time += Time.deltaTime;
                yield return null;
            }
            // The clip blends from the aligned start point, not from where the user stood before.
            startPos = transform.localPosition;
            startRot = transform.localRotation;
		}
		// Polls every 0.5 s rather than every frame.
		while (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("Locomotion.Idle")) {
			yield return new WaitForSeconds (.5f);
		}
		if (passenger.IsFacedTowardsFront ()) {
			myAnimator.SetBool ("Backwards", false);
		} else {
			myAnimator.SetBool ("Backwards", true);
		}
		// OnSeatBlock and Backwards are set before the trigger, so the animator can choose the
		// front or back-facing step.
		myAnimator.SetBool ("OnSeatBlock", true);
		myAnimator.SetTrigger ("SideStep" + target);
		while (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
        {
			yield return new WaitForSeconds (.5f);
		}
		// Clearing this lets Update's completion branch run once the step clip has ended.
		isStartingToMove = false;
		completeAfterMoving = true;
	}

	public override void SafelyDestroy()
	{

		if (!completed)
		{
			if (this.passenger is UserPassenger && myUserControls.enabled)
			{
				myUserControls.EnableInteraction();
			}

			// An interrupted step moves the passenger onto their assigned seat, unless that seat's
			// row is 0.
			if (this.passenger.currentSeat != null && this.passenger.currentSeat.row != 0){
				transform.position = passenger.currentSeat.gameObject.transform.position;
			}

		}

		base.SafelyDestroy();
	}
}
