/// <summary>
/// Fastens the seat belt (clip "FastenSeatBelt").
/// </summary>
public class FastenSeatBeltBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("FastenSeatBelt");
	}

	protected override void EndMove () {
		person.hasSeatBeltFastened = true;
	}
}
