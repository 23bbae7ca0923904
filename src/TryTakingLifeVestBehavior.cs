/// <summary>
/// The life vest reached for where there is no water (clip "TryTakingLifeVest"): the time goes, and
/// the user is left without it.
/// </summary>
public class TryTakingLifeVestBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("TryTakingLifeVest");
	}

	protected override void EndMove () {
	}
}
