using System.Collections;
using UnityEngine;

/// <summary>
/// Walks a passenger down the aisle to the exit as MoveOnAisle does, with his bag: once in the
/// aisle he opens the overhead bin nearest to him, takes the bag from its shelf (clip
/// "TakeLuggage") and walks on slowly with it.
/// </summary>
public class MoveOnAisleWithLuggageBehavior : MoveOnAisleBehavior {

	protected override IEnumerator Walk () {
		if (entry.HasValue) {
			yield return StartCoroutine (WalkTo (entry.Value));
			entry = null;
		}
		Passenger passenger = GetComponent<Passenger> ();
		if (!passenger.hadLuggage) {
			Transform shelf = null;
			foreach (Transform t in FindObjectsOfType<Transform> ()) {
				if (t.name.StartsWith ("LuggageOnShelfPassenger") && t.gameObject.activeInHierarchy &&
					(shelf == null || Utils.FloorDistance (t.position, transform.position) < Utils.FloorDistance (shelf.position, transform.position))) {
					shelf = t;
				}
			}
			// The bin is the shelf's sibling named alike; open, it turns on its hinge.
			shelf.parent.Find (shelf.name.Replace ("LuggageOnShelfPassenger", "OverheadBin")).localEulerAngles = new Vector3 (0f, 0f, 90f);
			agent.SetDestination (transform.position);
			GetComponent<Animator> ().SetTrigger ("TakeLuggage");
			yield return new WaitForSeconds (1f);
			shelf.gameObject.SetActive (false);
			passenger.HoldLuggage (true);
		}
		agent.speed = 0.4f;
		yield return StartCoroutine (base.Walk ());
	}
}
