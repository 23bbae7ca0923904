using UnityEngine;
using Schemas;

/// <summary>
/// The user tells the passenger named by target, in the aisle with his bag in hand, to leave it
/// (clip "WarnLuggager"): he turns to the user, drops it and goes on to his exit without it.
/// </summary>
public class WarnLuggagerBehavior : SeatMoveBehavior {

	Passenger luggager;

	protected override void StartMove () {
		luggager = GameObject.Find (target).GetComponent<Passenger> ();
		luggager.lookAtUser = true;
		animator.SetTrigger ("WarnLuggager");
	}

	protected override void EndMove () {
		luggager.lookAtUser = false;
		luggager.HoldLuggage (false);
		luggager.SetTrackBehavior (new PersonBehaviorType { Name = "ExitPlane", Target = luggager.mainBehavior.target, HealthCondition = HealthConditionType.Healthy });
	}
}
