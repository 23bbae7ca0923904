/// <summary>
/// Takes the brace position for the impact: the animator bool "Brace" goes on (clip "Brace").
/// </summary>
public class BraceBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetBool ("Brace", true);
	}

	protected override void EndMove () {
		person.isBracing = true;
	}
}
