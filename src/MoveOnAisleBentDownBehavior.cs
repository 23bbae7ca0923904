using System.Collections;
using UnityEngine;

/// <summary>
/// Walks down the aisle to the exit as MoveOnAisle does, bent down under the smoke (the animator
/// bool "BentDown") and at half the pace; the person rises when it ends.
/// </summary>
public class MoveOnAisleBentDownBehavior : MoveOnAisleBehavior {

	protected override IEnumerator Walk () {
		agent.speed /= 2f;
		GetComponent<Animator> ().SetBool ("BentDown", true);
		yield return StartCoroutine (base.Walk ());
	}

	public override void SafelyDestroy () {
		GetComponent<Animator> ().SetBool ("BentDown", false);
		base.SafelyDestroy ();
	}
}
