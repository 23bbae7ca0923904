/// <summary>
/// The user pulls down the oxygen mask dropped over the seat and puts it on (clip
/// "TakeAndWearOxygenMask").
/// </summary>
public class TakeAndWearOxygenMaskBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("TakeAndWearOxygenMask");
	}

	protected override void EndMove () {
		OxygenMask.WithinReach (transform.position).PutOn ((UserPassenger)person);
	}
}
