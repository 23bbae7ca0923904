/*
 * Moves a person onto a raft seat taken from the Slide object whose name is in target. Start asks
 * that Slide for a seat near the current position and, for a user passenger with enabled controls,
 * suspends interaction. Each frame it waits until the animator is outside the SeatOnRaft and
 * TurnOnSpot states and not in a transition. RotateAndSeat then turns the person toward the seat
 * and snaps them onto it. The next such idle frame marks them seated, turns off navigation and
 * sets completed. SafelyDestroy returns user controls if the behavior ends before that.
 */
using UnityEngine;
using UnityEngine.AI;

public class SeatOnRaftBehavior : MelmevelBehavior {

	/// <summary>
	/// Set once the seat trigger has fired, so the next idle frame finishes the behavior instead of
	/// rotating again.
	/// </summary>
	private bool completeAfterMoving;
    private Slide mySlide;
    private RaftSeat mySeat;

    private Animator myAnimator;
    private Person myPerson;
    private string animationName;

    private UserControls      myUserControls;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;

        mySlide = GameObject.Find(target).GetComponent<Slide>();
        // The seat can be null, in which case RotateAndSeat skips alignment and plays the
        // animation where the person stands.
        mySeat = mySlide.GetAndLockCloserFreeSeat(this.transform.position);
        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;
        myPerson = GetComponent<Person>();

       if (myPerson is UserPassenger)
       {
            myUserControls = GetComponent<UserControls>();
            if (myUserControls.enabled)
            {
                myUserControls.DisableInteraction(false);
            }
        }

        animationName = "SeatOnRaft";
	}
	
	// Update is called once per frame
	void Update () {
        // Wait for other animations to finish
        if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && !myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") &&  !myAnimator.IsInTransition(0))
		{
			if (completeAfterMoving) 
			{
                // Make seated boolean true
                myPerson.isSeated = true;

                // Disable navigation
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<NavMeshObstacle>().enabled = false;

                // User passengers keep their collider and get their controls back; every other
                // person loses the capsule collider once seated.
                if (myPerson is UserPassenger && myUserControls.enabled)
                {
                    myUserControls.EnableInteraction();
                }
                else if (!(myPerson is UserPassenger))
                {
                    GetComponent<CapsuleCollider>().enabled = false;
                }

                // Mark behavior as completed
                completed = true;
            }
			else
			{
                RotateAndSeat();
            }
		}
	}

    private void RotateAndSeat()
    {
        if (mySeat != null)
        {

            float rotation = Utils.FloorAngle(this.transform.rotation, mySeat.myGameObject.transform.rotation);
            // The value goes to Transform.Rotate, so it is in degrees. For example, 60 is handed
            // to the animator as Direction, 20 turns the body 20 degrees this frame, and 3 counts
            // as aligned and snaps the person onto the seat.
            if (rotation > 40 || rotation < -40)
            {
                myAnimator.SetFloat("Direction", rotation);
            } else if (rotation >5 || rotation <-5)
            {
                myAnimator.SetFloat("Direction", 0);
                this.transform.Rotate(new Vector3(0, rotation, 0));
            } else
            {
                // Parenting makes the person follow the seat object's transform from here on.
                this.transform.parent = mySeat.myGameObject.transform;
                this.transform.position = mySeat.myGameObject.transform.position;
                this.transform.rotation = mySeat.myGameObject.transform.rotation;
                myAnimator.SetFloat("Direction", 0);
                myAnimator.SetTrigger(animationName);
                completeAfterMoving = true;
            }
        }
        else{
                myAnimator.SetFloat("Direction", 0);
                myAnimator.SetTrigger(animationName);
                completeAfterMoving = true;
        }        
    }


    /// <summary>
    /// Gives interaction back only when the seat was never reached, because completion already
    /// re-enabled it.
    /// </summary>
    public override void SafelyDestroy()
	{

        if (!completed)
        {
            if (this.myPerson is UserPassenger)
            {
                if (myUserControls.enabled)
                {
                    myUserControls.EnableInteraction();
                }
            }
        }

        base.SafelyDestroy();
    }

}
