/*
 * Makes a seated person stand up, with the variant chosen in Start. If the seat belt is fastened,
 * it plays StandUpFastened and queues a wrong-behavior sound, and the person stays marked as
 * seated. On a seat block it plays StandUpOnSeatBlock. Otherwise it plays StandUpOnAisle and
 * clears the seat at once. Update waits a random 0.05–0.1 s delay before requesting the animation.
 * The behavior completes on the first idle frame after that.
 */
using UnityEngine;

public class StandUpBehavior : MelmevelBehavior {

	private bool completeAfterMoving;
	Person myCharacter;

	private AudioSource myAudioSource;
	private bool hasClipToPlay;
//  Animation v2.0
	private Animator animator;

	private float movementDelay;

	private float timeSinceFree;

	private string animationName;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;
        myCharacter = GetComponent<Person>();
		myAudioSource = GetComponent<AudioSource> ();

		animator = GetComponent<Animator> ();
		animator.enabled = true;

		// Staggers stand-ups so that people do not all start on the same frame.
		movementDelay = UnityEngine.Random.Range(.05f, .1f);

		timeSinceFree = 0;

		hasClipToPlay = false;

		if (myCharacter.hasSeatBeltFastened)
		{
			animationName = "StandUpFastened";
			if (myAudioSource) {
				myAudioSource.loop = false;
				myAudioSource.clip = Resources.Load<AudioClip> ("Sounds/Passengers/WrongBehavior");
			}
        }else if (animator.GetBool("OnSeatBlock"))
        {
			animationName = "StandUpOnSeatBlock";
		}
		else
        {
			animationName = "StandUpOnAisle";
			myCharacter.AssignSeat(null);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Counts time from Start in every frame, whatever the animator state.
		timeSinceFree += Time.deltaTime;
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName(animationName) && !animator.IsInTransition(0))
		{
			if (completeAfterMoving) {
                // The fastened variant leaves isSeated true, since the person never leaves the
                // seat.
                if (!animationName.Equals("StandUpFastened"))
                {
                    myCharacter.isSeated = false;
                }

                // Zeroing the local pose puts a Passenger back at its parent's origin.
                if (myCharacter is Passenger)
                {
                    // Move passenger back to original position and rotation
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                }
                completed = true;
            }
			else
            {
                if (timeSinceFree >= movementDelay)
                {
                    if (animationName.Equals("StandUpFastened"))
                    {
                        // Only the fastened variant uses a trigger; the other two clear the Seated
                        // bool.
                        animator.SetTrigger("StandUpFastened");
                        hasClipToPlay = true;
                    }
                    else
                    {
                        animator.SetBool("Seated", false);
                    }

                    completeAfterMoving = true;
                } 
            } 
            // Play wrong behavior sound
        } else if (hasClipToPlay && timeSinceFree >= movementDelay + .25f)
        {
			// Cleared first so the sound starts once. It plays while the stand-up state or a
			// transition is active, at least 0.25 s after the delay; a 0.08 s delay gives 0.33 s.
			hasClipToPlay = false;
            if (myAudioSource)
			{
				myAudioSource.Play ();
			}
        }
	}

	/// <summary>
	/// An interrupted stand-up still clears Seated and resets the local pose, so the person is not
	/// left half seated.
	/// </summary>
	public override void SafelyDestroy()
	{
		
		if (!completed)
		{
			if (!animationName.Equals("StandUpFastened"))
			{
				animator.SetBool("Seated", false);
				myCharacter.isSeated = false;
			}
            
            // Move passenger back to original position and rotation
            if (myCharacter is Passenger)
            {
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
		}

		base.SafelyDestroy();
	}
}
