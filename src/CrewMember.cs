using UnityEngine;

/// <summary>
/// A member of the cabin crew.
/// </summary>
public class CrewMember : Person {

	/// <summary>
	/// Places the crew member where the placeholder stands, facing its way.
	/// </summary>
	public void AssignInitialPosition (PlaceholderPosition position) {
		transform.position = position.GetCoordinates ();
		transform.rotation = position.GetRotation ();
	}
}
