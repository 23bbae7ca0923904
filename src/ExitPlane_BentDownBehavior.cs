/// <summary>
/// Takes a person out by the exit named by target as ExitPlane does, walking the aisle bent down
/// under the smoke.
/// </summary>
public class ExitPlane_BentDownBehavior : ExitPlaneBehavior {

	protected override string MoveOnAisle {
		get { return "MoveOnAisleBentDown"; }
	}
}
