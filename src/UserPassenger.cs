using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// The passenger the player plays. While Idle, avaiableBehaviors holds what the user can do where
/// they are, in the flight phase, plus the behaviours a level script adds to behaviorsToAdd.
/// </summary>
public class UserPassenger : Passenger {

	/// <summary>
	/// The user is moved like the other passengers, by their behaviours.
	/// </summary>
	public bool passiveMode;
	public bool isBentDown;
	public bool hasLifeVest;
	public bool hasInflatedLiveVest;
	/// <summary>
	/// The mask the user wears, or null.
	/// </summary>
	public OxygenMask oxygenMask;
	public bool scenarioCompleted;
	public List<PersonBehaviorType> behaviorsToAdd = new List<PersonBehaviorType> ();
	public List<PersonBehaviorType> avaiableBehaviors = new List<PersonBehaviorType> ();

	protected override void Update () {
		base.Update ();
		avaiableBehaviors.Clear ();
		if (currentLeafBehavior.Name != "Idle") {
			return;
		}
		if (isSeated) {
			Offer (hasSeatBeltFastened ? "UnfastenSeatBelt" : "FastenSeatBelt", null);
			// The controls show Brace before the impact and StandUp after it.
			Offer (isBracing ? "Unbrace" : "Brace", null);
			Offer ("StandUp", null);
		} else if (currentSeat != null && currentSeat.row != 0) {
			Offer ("SitDown", null);
			Seat right = GetSeatOnRight (), left = GetSeatOnLeft ();
			if (right != null && right.free) {
				Offer ("SideStep", "Right");
			}
			if (left != null && left.free) {
				Offer ("SideStep", "Left");
			}
			// The aisle is beside the seat that has no seat on the side the user steps out to.
			if (IsOnLeftSeat () || IsOnCentralSeatCloserToRight () ? right == null : left == null) {
				Offer ("StepOnAisle", null);
			}
		}
		foreach (PersonBehaviorType behavior in behaviorsToAdd) {
			if (!avaiableBehaviors.Exists (b => b.Name == behavior.Name && b.Target == behavior.Target)) {
				avaiableBehaviors.Add (behavior);
			}
		}
	}

	void Offer (string name, string target) {
		avaiableBehaviors.Add (new PersonBehaviorType { Name = name, Target = target });
	}

	public void SetUserSelectedBehavior (PersonBehaviorType behavior) {
		SetTrackBehavior (behavior);
	}

	/// <summary>
	/// Standing among the seats, off the aisle.
	/// </summary>
	public bool IsOnSeatBlock () {
		return currentSeat != null;
	}
}
