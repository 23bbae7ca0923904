using System.Collections;
using UnityEngine;

/// <summary>
/// Goes out by the exit, target, once it is open: from its AislePlace inside to its
/// OutsideRespawnPlace on the wing, where the user has left the aircraft by it.
/// </summary>
public class ExitOverwingDoorBehavior : UserScriptedBehavior {

	protected Door door;

	protected override IEnumerator Play () {
		door = GameObject.Find (target).GetComponent<Door> ();
		while (!IsOpen ()) {
			yield return null;
		}
		// Off the seat block, if the user stood on it at the hatch, and out.
		user.AssignSeat (null);
		GetComponent<Animator> ().SetBool ("OnSeatBlock", false);
		yield return StartCoroutine (GlideTo (door.transform.Find ("AislePlace"), 0.5f));
		yield return StartCoroutine (GlideTo (door.transform.Find ("OutsideRespawnPlace"), 1.5f));
		user.chosenExit = target;
	}

	/// <summary>
	/// The way out is open; the user waits until it is.
	/// </summary>
	protected virtual bool IsOpen () {
		return door.open;
	}
}
