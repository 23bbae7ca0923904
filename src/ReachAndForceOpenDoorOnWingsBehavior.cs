/// <summary>
/// Forces open an overwing exit, target, that should not be opened: the user reaches and opens it
/// as any other, and stays; the level decides what comes of it.
/// </summary>
public class ReachAndForceOpenDoorOnWingsBehavior : ReachAndExitDoorOnWingsBehavior {

	protected override bool GoesOut {
		get { return false; }
	}
}
