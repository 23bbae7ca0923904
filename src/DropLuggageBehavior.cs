/// <summary>
/// Leaves the luggage in the user's hand behind (clip "DropLuggage").
/// </summary>
public class DropLuggageBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("DropLuggage");
	}

	protected override void EndMove () {
		((UserPassenger)person).HoldLuggage (false);
	}
}
