using UnityEngine;

/// <summary>
/// A zone of the aisle, a trigger: the passengers inside it have it in their currentAisles.
/// </summary>
public class Aisle : MonoBehaviour {

	public enum AisleName {
		Doors1,
		Doors3,
		Doors4,
		WingDoors,
		WingsTo1,
		WingsTo2,
		From1To2L,
		From2To3L,
		From3To4L,
		From4To5L,
		From1To2R,
		From2To3R,
		From3To4R,
		From4To5R
	}

	/// <summary>
	/// Where the aisle lies across the cabin; a FullWidth one crosses it at the doors and has no
	/// seat block beside it.
	/// </summary>
	public enum AislePosition {
		FullWidth,
		Left,
		Central,
		Right
	}

	public AisleName aisleName;
	public AislePosition aislePosition;

	void OnTriggerEnter (Collider other) {
		Passenger passenger = other.GetComponent<Passenger> ();
		if (passenger && !passenger.currentAisles.Contains (this)) {
			passenger.currentAisles.Add (this);
		}
	}

	void OnTriggerExit (Collider other) {
		Passenger passenger = other.GetComponent<Passenger> ();
		if (passenger) {
			passenger.currentAisles.Remove (this);
		}
	}
}
