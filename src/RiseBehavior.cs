/// <summary>
/// Stands upright again: the animator bool "BentDown" goes off (clip "Rise").
/// </summary>
public class RiseBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetBool ("BentDown", false);
	}

	protected override void EndMove () {
		((UserPassenger)person).isBentDown = false;
	}
}
