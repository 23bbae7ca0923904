using System.Collections;
using UnityEngine;

/// <summary>
/// Leaves the wing with no slide by jumping from its edge, at the JumpPlace of the exit the user
/// came out by, target, down to the Landing below it on the ground.
/// </summary>
public class JumpDownBehavior : UserScriptedBehavior {

	protected override IEnumerator Play () {
		Transform edge = GameObject.Find (target).transform.Find ("JumpPlace");
		yield return StartCoroutine (GlideTo (edge, 0.5f));
		yield return StartCoroutine (GlideTo (edge.Find ("Landing"), 0.5f));
	}
}
