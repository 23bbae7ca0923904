using UnityEngine;
using Schemas;

/// <summary>
/// A seat on a slide raft, named after its row and column (e.g. "03B"); the Slide hands them out.
/// </summary>
public class RaftSeat : MonoBehaviour {

	public GameObject myGameObject;
	public int row;
	public SeatColumnType column;
	public bool free;
	/// <summary>Kept for the user: only the user is offered it.</summary>
	public bool occupiedByUser;
}
