using UnityEngine;
using Schemas;

/// <summary>
/// A seat on a slide raft, named after its row and column (e.g. "03B"); the Slide hands them out.
/// The person sitting on it is its child; the user seated on a raft is safe, which completes the
/// scenario.
/// </summary>
public class RaftSeat : MonoBehaviour {

	public GameObject myGameObject;
	public int row;
	public SeatColumnType column;
	public bool free;
	/// <summary>Kept for the user: only the user is offered it.</summary>
	public bool occupiedByUser;

	void Update () {
		if (!free && transform.childCount > 0) {
			UserPassenger user = transform.GetChild (0).GetComponent<UserPassenger> ();
			if (user && user.isSeated) {
				user.scenarioCompleted = true;
			}
		}
	}
}
