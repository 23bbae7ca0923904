using UnityEngine;
using Schemas;

/// <summary>
/// Takes a person out of the aircraft by the exit named by target, one leaf behaviour at a time,
/// each from where the person is then: up from the seat (StandUp), along the row to the aisle seat
/// (SideStep), into the aisle (StepOnAisle), down it to the exit (MoveOnAisle) and out (ExitDoor).
/// The person's currentLeafBehavior names the running leaf; once out, this has completed.
/// </summary>
public class ExitPlaneBehavior : MelmevelBehavior {

	Person person;
	MelmevelBehavior leaf;
	/// <summary>
	/// The spot of the aisle the person steps out to from the row, where the walk then starts.
	/// </summary>
	Vector3? aisleSpot;

	/// <summary>
	/// The leaf that walks down the aisle.
	/// </summary>
	protected virtual string MoveOnAisle {
		get { return "MoveOnAisle"; }
	}

	/// <summary>
	/// The person goes out by the exit once beside it, rather than stopping there.
	/// </summary>
	protected virtual bool GoesOut {
		get { return true; }
	}

	void Start () {
		completed = false;
		person = GetComponent<Person> ();
	}

	void Update () {
		if (leaf) {
			if (!leaf.completed) {
				return;
			}
			leaf.SafelyDestroy ();
		}
		PersonBehaviorType next = NextLeaf ();
		if (next == null) {
			completed = true;
			return;
		}
		next.HealthCondition = person.currentLeafBehavior.HealthCondition;
		leaf = person.StartBehavior (next);
		MoveOnAisleBehavior move = leaf as MoveOnAisleBehavior;
		if (move) {
			move.entry = aisleSpot;
		}
	}

	protected virtual PersonBehaviorType NextLeaf () {
		string last = person.currentLeafBehavior.Name;
		if (last == "ExitDoor") {
			return null;
		}
		if (last == MoveOnAisle) {
			return GoesOut ? new PersonBehaviorType { Name = "ExitDoor", Target = target } : null;
		}
		if (person.isSeated) {
			return new PersonBehaviorType { Name = "StandUp" };
		}
		if (person.currentSeat != null) {
			// Out toward the aisle: seat by seat to the one beside it, then into it, facing the exit.
			string side = person.IsOnLeftSeat () || person.IsOnCentralSeatCloserToRight () ? "Right" : "Left";
			if ((side == "Right" ? person.GetSeatOnRight () : person.GetSeatOnLeft ()) != null) {
				return new PersonBehaviorType { Name = "SideStep", Target = side };
			}
			aisleSpot = person.NearbyAisleSpot ();
			return new PersonBehaviorType { Name = "StepOnAisle", Target = GameObject.Find (target).transform.position.z < transform.position.z ? "Backward" : null };
		}
		return new PersonBehaviorType { Name = MoveOnAisle, Target = target };
	}

	public override void SafelyDestroy () {
		if (leaf) {
			leaf.SafelyDestroy ();
		}
		base.SafelyDestroy ();
	}
}
