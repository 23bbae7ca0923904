using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the overwing exit, target: the user pulls the hatch and throws it out, which takes the
/// door's opening time. An exit that is open already is left as it is.
/// </summary>
public class OpenOverwingDoorBehavior : UserScriptedBehavior {

	protected override IEnumerator Play () {
		Door door = GameObject.Find (target).GetComponent<Door> ();
		if (!door.open) {
			door.opening = true;
		}
		while (!door.open) {
			yield return null;
		}
	}
}
