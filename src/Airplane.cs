using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// The aircraft of a scenario: the definition of its model, and the seats and exit doors of the
/// scene. Seats are looked up the first time one is asked for.
/// </summary>
public class Airplane {

	public AircraftDefinitionType aircraftDefinitionType;

	Seat[] seats;

	public Airplane (ElevgenAircraftModelType model) {
		aircraftDefinitionType = Definition (model);
	}

	/// <summary>
	/// The layout of each model. The A320 has doors 1L/1R at the front, two overwing exits a side
	/// (pair 1 beside row 10, pair 2 beside row 11) and doors 2L/2R at the back.
	/// </summary>
	static AircraftDefinitionType Definition (ElevgenAircraftModelType model) {
		AircraftDefinitionType definition = new AircraftDefinitionType ();
		definition.SeatRows = 27;
		definition.SeatColumns = new SeatColumnType[] { SeatColumnType.A, SeatColumnType.B, SeatColumnType.C, SeatColumnType.D, SeatColumnType.E, SeatColumnType.F };
		definition.FloorLevelExits = new FloorLevelExitType[] {
			Exit ("1L", false, SideType.Left, 0),
			Exit ("1R", false, SideType.Right, 0),
			Exit ("LeftOverwing1", true, SideType.Left, 10),
			Exit ("RightOverwing1", true, SideType.Right, 10),
			Exit ("LeftOverwing2", true, SideType.Left, 11),
			Exit ("RightOverwing2", true, SideType.Right, 11),
			Exit ("2L", false, SideType.Left, 28),
			Exit ("2R", false, SideType.Right, 28)
		};
		return definition;
	}

	static FloorLevelExitType Exit (string name, bool isOnWings, SideType side, int row) {
		FloorLevelExitType exit = new FloorLevelExitType ();
		exit.Name = name;
		exit.IsOnWings = isOnWings;
		exit.Side = side;
		exit.Row = row;
		return exit;
	}

	Seat[] Seats () {
		if (seats == null) {
			seats = Object.FindObjectsOfType<Seat> ();
		}
		return seats;
	}

	/// <summary>
	/// The seat of the scene at that row and column, or null.
	/// </summary>
	public Seat FindSeat (int row, SeatColumnType column) {
		foreach (Seat seat in Seats ()) {
			if (seat.row == row && seat.column == column) {
				return seat;
			}
		}
		return null;
	}

	/// <summary>
	/// The nearest seat of the same row on the left (toward negative x), or null.
	/// </summary>
	public Seat GetSeatOnLeft (Seat seat) {
		Seat left = null;
		float x = seat.transform.position.x;
		foreach (Seat other in Seats ()) {
			float otherX = other.transform.position.x;
			if (other.row == seat.row && otherX < x && (left == null || otherX > left.transform.position.x)) {
				left = other;
			}
		}
		return left;
	}

	/// <summary>
	/// The doors of the overwing exits on that side.
	/// </summary>
	public List<Door> GetDoorsOnWing (SideType side) {
		List<Door> doorsOnWing = new List<Door> ();
		foreach (FloorLevelExitType exit in aircraftDefinitionType.FloorLevelExits) {
			if (exit.IsOnWings && exit.Side == side) {
				doorsOnWing.Add (GameObject.Find (exit.Name).GetComponent<Door> ());
			}
		}
		return doorsOnWing;
	}

	/// <summary>
	/// The distance from the position to the nearest exit of the scene.
	/// </summary>
	public float DistanceFromClosestExit (Vector3 position) {
		float closest = float.MaxValue;
		foreach (FloorLevelExitType exit in aircraftDefinitionType.FloorLevelExits) {
			GameObject exitGameObject = GameObject.Find (exit.Name);
			if (exitGameObject) {
				closest = Mathf.Min (closest, Vector3.Distance (position, exitGameObject.transform.position));
			}
		}
		return closest;
	}
}
