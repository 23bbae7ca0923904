/// <summary>
/// Starts to sit down on the raft near its entrance, where the user would block those coming
/// after (clip "TrySeatingOnRaft"), and stays up: the seats at the raft's far end are free.
/// </summary>
public class TrySeatingOnRaftBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("TrySeatingOnRaft");
	}

	protected override void EndMove () {
	}
}
