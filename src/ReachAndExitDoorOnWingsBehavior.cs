using System;
using UnityEngine;

/// <summary>
/// Goes out by the overwing exit, target: the user reaches its AislePlace, from a seat of its row
/// as well as from the aisle, then runs OpenOverwingDoor and ExitOverwingDoor in turn.
/// </summary>
public class ReachAndExitDoorOnWingsBehavior : MelmevelBehavior {

	MelmevelBehavior step;

	void Start () {
		completed = false;
		Person person = GetComponent<Person> ();
		// The controls place a user who is off the seats; one on a seat leaves it for the place.
		if (person.currentSeat != null) {
			person.AssignSeat (null);
			person.isSeated = false;
			GetComponent<Animator> ().SetBool ("OnSeatBlock", false);
			transform.position = GameObject.Find (target).transform.Find ("AislePlace").position;
		}
		step = Step ("OpenOverwingDoor");
	}

	void Update () {
		if (completed || !step.completed) {
			return;
		}
		step.SafelyDestroy ();
		if (step is OpenOverwingDoorBehavior) {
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
