/// <summary>
/// Sits up from the brace position: the animator bool "Brace" goes off (clip "Unbrace").
/// </summary>
public class UnbraceBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetBool ("Brace", false);
	}

	protected override void EndMove () {
		person.isBracing = false;
	}
}
