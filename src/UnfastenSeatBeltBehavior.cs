/// <summary>
/// Unfastens the seat belt (clip "UnfastenSeatBelt").
/// </summary>
public class UnfastenSeatBeltBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("UnfastenSeatBelt");
	}

	protected override void EndMove () {
		person.hasSeatBeltFastened = false;
	}
}
