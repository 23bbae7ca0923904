using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// The passenger the player plays. While Idle, avaiableBehaviors holds what the user can do where
/// they are, in the flight phase, plus the behaviours a level script adds to behaviorsToAdd: in the
/// seat, on the seat block, on the aisle, and outside on the wing by the exit they took. Walking
/// into a safe area, a child of "SafeAreas" away from the aircraft, completes the scenario.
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

	Transform luggageOnShelf;
	Door[] doors;
	Passenger[] passengers;
	WaterActivator water;

	void Start () {
		luggageOnShelf = GameObject.Find ("LuggageOnShelf").transform;
		doors = FindObjectsOfType<Door> ();
		passengers = FindObjectsOfType<Passenger> ();
		water = FindObjectOfType<WaterActivator> ();
	}

	protected override void Update () {
		base.Update ();
		TakeMissionHazards ();
		avaiableBehaviors.Clear ();
		if (currentLeafBehavior.Name != "Idle") {
			return;
		}
		if (isSeated) {
			Offer (hasSeatBeltFastened ? "UnfastenSeatBelt" : "FastenSeatBelt", null);
			// The controls show Brace before the impact and StandUp after it.
			Offer (isBracing ? "Unbrace" : "Brace", null);
			Offer ("StandUp", null);
			if (oxygenMask == null && OxygenMask.WithinReach (transform.position)) {
				Offer ("TakeAndWearOxygenMask", null);
			}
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
		} else if (chosenExit == string.Empty) {
			// Luggage once taken is not taken again, unless it is back on the shelf.
			if (hasLuggage) {
				Offer ("DropLuggage", null);
			} else if (!hadLuggage && Utils.FloorDistance (luggageOnShelf.position, transform.position) < 1f) {
				Offer ("TakeLuggage", luggageOnShelf.name);
			}
			// A passenger near the user with his bag in hand is told to leave it.
			foreach (Passenger other in passengers) {
				if (other != this && other.hasLuggage && Utils.FloorDistance (other.transform.position, transform.position) < 2f) {
					Offer ("WarnLuggager", other.name);
				}
			}
			Offer (isBentDown ? "Rise" : "BendDown", null);
			// The stick takes the user out by a floor-level door onto the wing, so the door is
			// offered only to a user beside it who faces it.
			foreach (Door door in doors) {
				Vector3 toDoor = door.transform.position - transform.position;
				toDoor.y = 0f;
				if (!door.isFloorLevel || !(door.isOnWings || SimulationManager.simulationManagerInstance.evacuationIsOnWater) ||
					!(Vector3.Angle (transform.forward, toDoor) < 45f && Utils.FloorDistance (door.transform.Find ("AislePlace").position, transform.position) < 1.5f)) {
					continue;
				}
				if (door.isOnWings) {
					Offer ("ExitFLDoorOnWings", door.name);
				} else {
					// On the water the door is opened, then the user goes out onto its deployed raft.
					Slide raft = door.GetComponent<Slide> ();
					if (!door.open) {
						Offer ("OpenFloorLevelDoor", door.name);
					} else if (raft && raft.deployed) {
						Offer ("ExitFLDoorOnRaft", door.name);
					}
				}
			}
		} else {
			// On the wing, the way down from it is offered near where it starts.
			Transform exit = GameObject.Find (chosenExit).transform;
			OfferNear (exit.Find ("Slide"), "JumpAndSlide");
			OfferNear (exit.Find ("JumpPlace"), "JumpDown");
			// On a raft, a seat while one is free.
			Slide raft = exit.GetComponent<Slide> ();
			if (raft && raft.GetFirstFreeSeat (true) != null) {
				Offer ("SeatOnRaft", chosenExit);
			}
		}
		// The life vest is taken from under the seat, and the one worn is inflated.
		if (currentSeat != null && currentSeat.row != 0 && !hasLifeVest) {
			Offer ("TakeAndWearLifeVest", null);
		}
		if (hasLifeVest && !hasInflatedLiveVest) {
			Offer ("InflateLifeVest", null);
		}
		foreach (PersonBehaviorType behavior in behaviorsToAdd) {
			if (!avaiableBehaviors.Exists (b => b.Name == behavior.Name && b.Target == behavior.Target)) {
				avaiableBehaviors.Add (behavior);
			}
		}
		behaviorsToAdd.Clear ();
	}

	void Offer (string name, string target) {
		avaiableBehaviors.Add (new PersonBehaviorType { Name = name, Target = target });
	}

	void OfferNear (Transform place, string name) {
		if (place != null && Vector3.Distance (place.position, transform.position) < 1.5f) {
			Offer (name, chosenExit);
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.transform.parent != null && other.transform.parent.name == "SafeAreas") {
			scenarioCompleted = true;
		}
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

	/// <summary>
	/// Seconds the user has been upright in smoke without a break.
	/// </summary>
	float uprightInSmoke;
	const float maxUprightInSmoke = 8f;

	/// <summary>
	/// In a generated mission the simulation tells who is in its fire and smoke, and which doors
	/// lie by fire or debris. Inside the aircraft the fire kills the user at once, and the smoke
	/// after some seconds upright in it; so does forcing open an exit by fire or debris, and the
	/// water once it has risen to its top. The game over stops the clock, so it comes once.
	/// </summary>
	void TakeMissionHazards () {
		if (!GameOverManager.gameOverManagerInstance || SimulationManager.simulationManagerInstance.simulationClockSpeed <= 0f || chosenExit != string.Empty) {
			return;
		}
		uprightInSmoke = insideSmoke && !isBentDown ? uprightInSmoke + Time.deltaTime : 0f;
		Door forced = mainBehavior is ReachAndForceOpenDoorOnWingsBehavior ? GameObject.Find (mainBehavior.target).GetComponent<Door> () : null;
		if (insideFlames) {
			GameOverManager.gameOverManagerInstance.GameOver (isSeated ? GameOverManager.FatalErrorCause.BurstOnSeats : GameOverManager.FatalErrorCause.BurstOnAisle);
		} else if (uprightInSmoke > maxUprightInSmoke) {
			GameOverManager.gameOverManagerInstance.GameOver (GameOverManager.FatalErrorCause.InsideSmoke);
		} else if (forced && forced.opening && (forced.isNearFire || forced.isNearDebris)) {
			GameOverManager.gameOverManagerInstance.openedDoor = forced;
			GameOverManager.gameOverManagerInstance.GameOver (forced.isNearFire ? GameOverManager.FatalErrorCause.FireDoor : GameOverManager.FatalErrorCause.DebrisDoor);
		} else if (water && water.transform.position.y >= water.maxLevel) {
			GameOverManager.gameOverManagerInstance.GameOver (isSeated ? GameOverManager.FatalErrorCause.DrownOnSeats : GameOverManager.FatalErrorCause.DrownOnAisle);
		}
	}
}
