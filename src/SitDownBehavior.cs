using UnityEngine;

/// <summary>
/// Lowers a standing person into a seat, choosing the seat-block or aisle clip from the animator's
/// OnSeatBlock flag.
/// </summary>
public class SitDownBehavior : MelmevelBehavior {

	private bool completeAfterMoving;
	Person myCharacter;
	private bool hasClipToPlay;

	private Animator animator;

	private string animationName;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;
        myCharacter = GetComponent<Person>();
		animator = GetComponent<Animator> ();
		animator.enabled = true;
		if (animator.GetBool("OnSeatBlock"))
        {
			animationName = "SitDownOnSeatBlock";
		}else{
			animationName = "SitDownOnAisle";
		}
	}
	
	// Update is called once per frame
	void Update () {
        // If animation is still playing or is in transition,
        // do not initiate logic for next stage
        if (!animator.GetCurrentAnimatorStateInfo (0).IsName (animationName) && !animator.IsInTransition(0)) 
		{
			if (completeAfterMoving) 
			{
                // Set seated boolean to true
                myCharacter.isSeated = true;
                // Mark behavior as completed
                completed = true;
			} 
			else
			{
                // The first idle frame starts the sit; the next idle frame after the clip ends
                // marks completion.
                animator.SetBool("Seated", true);
                completeAfterMoving = true;
            }
		}
	}


}
