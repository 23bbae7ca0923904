using UnityEngine;

/// <summary>
/// A passenger who reaches an exit checks whether service carts block it.
/// </summary>
public class CheckDoorBlockedByCartsBehavior : MelmevelBehavior {

	/// <summary>Keeps the passenger silent and on the same target, e.g. during a game-over scene.</summary>
	public bool noPlay;
}
