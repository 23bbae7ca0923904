using UnityEngine;

/// <summary>
/// Takes the luggage, target, from the overhead bin (clip "TakeLuggage") into the user's hand.
/// </summary>
public class TakeLuggageBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("TakeLuggage");
	}

	protected override void EndMove () {
		GameObject.Find (target).SetActive (false);
		((UserPassenger)person).HoldLuggage (true);
	}
}
