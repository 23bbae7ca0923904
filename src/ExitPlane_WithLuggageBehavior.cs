/// <summary>
/// Takes a passenger out by the exit named by target as ExitPlane does, with his bag: he takes it
/// once in the aisle and walks on slowly with it (MoveOnAisleWithLuggage).
/// </summary>
public class ExitPlane_WithLuggageBehavior : ExitPlaneBehavior {

	protected override string MoveOnAisle {
		get { return "MoveOnAisleWithLuggage"; }
	}
}
