using System.Collections;
using UnityEngine;

/// <summary>
/// Takes a person from beside the exit named by target out through it: the door is opened if it
/// is shut, then through the doorway to its OutsideRespawnPlace, where a passenger has left the
/// aircraft by it; then down its Slide to the SlideEnd, or from its JumpPlace to the Landing, if
/// it has one, and on 10 m the way that faces, away from the aircraft.
/// </summary>
public class ExitDoorBehavior : WalkBehavior {

	protected override IEnumerator Walk () {
		Door door = GameObject.Find (target).GetComponent<Door> ();
		door.StartForcingOpenFloorLevel ();
		while (!door.open) {
			yield return null;
		}
		yield return StartCoroutine (WalkTo (door.transform.position));
		yield return StartCoroutine (WalkTo (door.transform.Find ("OutsideRespawnPlace").position));
		Passenger passenger = GetComponent<Passenger> ();
		if (passenger) {
			passenger.chosenExit = target;
		}
		Transform end = door.transform.Find ("Slide/SlideEnd") ?? door.transform.Find ("JumpPlace/Landing");
		if (end) {
			yield return StartCoroutine (WalkTo (end.parent.position));
			yield return StartCoroutine (WalkTo (end.position));
			yield return StartCoroutine (WalkTo (end.position + end.forward * 10f));
		}
	}
}
