using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the floor-level door, target, from beside it: the door swings open over its opening time,
/// and once open its slide or raft is asked to deploy. A door open already is left as it is.
/// </summary>
public class OpenFloorLevelDoorBehavior : UserScriptedBehavior {

	protected override IEnumerator Play () {
		Door door = GameObject.Find (target).GetComponent<Door> ();
		door.StartForcingOpenFloorLevel ();
		while (!door.open) {
			yield return null;
		}
	}
}
