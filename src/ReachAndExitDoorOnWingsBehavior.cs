using System;
using UnityEngine;

/// <summary>
/// Goes out by the overwing exit, target: the user reaches the hatch over the seat block of its
/// row, from a seat of it as well as from the aisle, and standing there runs OpenOverwingDoor, then
/// ExitOverwingDoor.
/// </summary>
public class ReachAndExitDoorOnWingsBehavior : MelmevelBehavior {

	MelmevelBehavior step;

	/// <summary>
	/// The user goes out once the hatch is open.
	/// </summary>
	protected virtual bool GoesOut {
		get { return true; }
	}

	void Start () {
		completed = false;
		Person person = GetComponent<Person> ();
		// The controls place a user from the aisle at the exit's AislePlace, from where he steps onto
		// the seat of its row nearest to the hatch; one on a seat stands up on it.
		if (person.currentSeat == null) {
			Transform exit = GameObject.Find (target).transform;
			Seat nearest = null;
			foreach (Seat seat in FindObjectsOfType<Seat> ()) {
				if (seat.row != 0 && (nearest == null || Utils.FloorDistance (seat.transform.position, exit.position) < Utils.FloorDistance (nearest.transform.position, exit.position))) {
					nearest = seat;
				}
			}
			person.AssignSeat (nearest);
		}
		person.isSeated = false;
		GetComponent<Animator> ().SetBool ("Seated", false);
		GetComponent<Animator> ().SetBool ("OnSeatBlock", true);
		step = Step ("OpenOverwingDoor");
	}

	void Update () {
		if (completed || !step.completed) {
			return;
		}
		step.SafelyDestroy ();
		if (step is OpenOverwingDoorBehavior && GoesOut) {
			step = Step ("ExitOverwingDoor");
		} else {
			completed = true;
		}
	}

	MelmevelBehavior Step (string name) {
		MelmevelBehavior behavior = (MelmevelBehavior)gameObject.AddComponent (Type.GetType (name + "Behavior"));
		behavior.behaviorName = name;
		behavior.target = target;
		return behavior;
	}

	public override void SafelyDestroy () {
		if (step) {
			step.SafelyDestroy ();
		}
		base.SafelyDestroy ();
	}
}
