/// <summary>
/// Bends down under the smoke: the animator bool "BentDown" goes on (clip "BendDown") and the
/// user walks bent from then on.
/// </summary>
public class BendDownBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetBool ("BentDown", true);
	}

	protected override void EndMove () {
		((UserPassenger)person).isBentDown = true;
	}
}
