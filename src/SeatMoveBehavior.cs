using UnityEngine;

/// <summary>
/// A move a seated person makes: it starts on the first frame the animator is not playing the
/// clip named as the behaviour, and has completed once that clip is over.
/// </summary>
public abstract class SeatMoveBehavior : MelmevelBehavior {

	protected Person person;
	protected Animator animator;
	private bool completeAfterMoving;

	protected abstract void StartMove ();

	/// <summary>
	/// Sets what the move has changed.
	/// </summary>
	protected abstract void EndMove ();

	void Start () {
		completed = false;
		completeAfterMoving = false;
		person = GetComponent<Person> ();
		animator = GetComponent<Animator> ();
		animator.enabled = true;
	}

	void Update () {
		if (!animator.GetCurrentAnimatorStateInfo (0).IsName (behaviorName) && !animator.IsInTransition (0)) {
			if (completeAfterMoving) {
				EndMove ();
				completed = true;
			} else {
				StartMove ();
				completeAfterMoving = true;
			}
		}
	}
}
