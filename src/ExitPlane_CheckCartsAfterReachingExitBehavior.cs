using Schemas;

/// <summary>
/// Takes a person to the exit named by target as ExitPlane does and leaves them beside it, where
/// their CheckDoorBlockedByCarts checks whether service carts block it.
/// </summary>
public class ExitPlane_CheckCartsAfterReachingExitBehavior : ExitPlane_StopAtExitBehavior {

	protected override PersonBehaviorType NextLeaf () {
		PersonBehaviorType next = base.NextLeaf ();
		if (next == null) {
			GetComponent<CheckDoorBlockedByCartsBehavior> ().Check (target);
		}
		return next;
	}
}
