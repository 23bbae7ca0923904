using UnityEngine;
using Schemas;

/// <summary>
/// A seat. The person in it is a child of its object; its siblings with the same row are the
/// other seats of its block, and the one next to it on a side is the nearest on that side.
/// </summary>
public class Seat : MonoBehaviour {

	/// <summary>
	/// 0 for a seat that is no passenger row, which counts as aisle space.
	/// </summary>
	public int row;
	public SeatColumnType column;
	public bool free = true;
}
