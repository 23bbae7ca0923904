using System.Collections;
using UnityEngine;

/// <summary>
/// Walks a person down the aisle to the exit named by target: into the aisle at entry when they
/// have just stepped out of their row, along the aisle to the exit's row, then across to the
/// exit's AislePlace.
/// </summary>
public class MoveOnAisleBehavior : WalkBehavior {

	/// <summary>
	/// The spot of the aisle beside the row the person has stepped out of, or null when they are
	/// in the aisle already; it is set with target, before the first frame.
	/// </summary>
	public Vector3? entry;

	protected override IEnumerator Walk () {
		Vector3 exit = GameObject.Find (target).transform.Find ("AislePlace").position;
		if (entry.HasValue) {
			yield return StartCoroutine (WalkTo (entry.Value));
		}
		yield return StartCoroutine (WalkTo (new Vector3 (transform.position.x, transform.position.y, exit.z)));
		yield return StartCoroutine (WalkTo (exit));
	}
}
