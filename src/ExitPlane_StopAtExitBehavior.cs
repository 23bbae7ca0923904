/// <summary>
/// Takes a person to the exit named by target as ExitPlane does, and leaves them waiting beside it:
/// the passengers sent to the overwing exits once the water comes in queue there.
/// </summary>
public class ExitPlane_StopAtExitBehavior : ExitPlaneBehavior {

	protected override bool GoesOut {
		get { return false; }
	}
}
