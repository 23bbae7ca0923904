using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// A passenger: the aisle zones they stand in, the exit they have taken and their luggage.
/// </summary>
public class Passenger : Person {

	public List<Aisle> currentAisles = new List<Aisle> ();
	/// <summary>
	/// The name of the exit's object the passenger has gone out by; empty while inside.
	/// </summary>
	public string chosenExit = string.Empty;
	public bool hasLuggage;
	/// <summary>
	/// The passenger has taken luggage at some time.
	/// </summary>
	public bool hadLuggage;
	public Airplane plane;
	public PersonErrorType errorType;

	const string luggageOnHand = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal";

	/// <summary>
	/// The luggage goes into the passenger's hand, or is left behind; luggage once taken is not
	/// taken again.
	/// </summary>
	public void HoldLuggage (bool held) {
		hasLuggage = held;
		hadLuggage = true;
		transform.Find (luggageOnHand).gameObject.SetActive (held);
	}

	/// <summary>
	/// Seats the passenger in the seat they start from.
	/// </summary>
	public void AssignInitialSeat (Seat seat) {
		initialSeat = seat;
		AssignSeat (seat);
		isSeated = true;
	}

	/// <summary>
	/// From the aisle, the nearest passenger seat on the side ("Right" or "Left"); none beside a
	/// full-width aisle.
	/// </summary>
	public Seat GetSeatOnAisleOnSide (string side, Aisle.AislePosition aislePosition) {
		Seat nearest = null;
		if (aislePosition != Aisle.AislePosition.FullWidth) {
			float direction = side == "Right" ? 1f : -1f;
			foreach (Seat seat in FindObjectsOfType<Seat> ()) {
				if (seat.row != 0 && direction * (seat.transform.position.x - transform.position.x) > 0 &&
					(nearest == null || Utils.FloorDistance (seat.transform.position, transform.position) < Utils.FloorDistance (nearest.transform.position, transform.position))) {
					nearest = seat;
				}
			}
		}
		return nearest;
	}

	public bool IsFacedTowardsFront () {
		return transform.forward.z > 0;
	}
}
