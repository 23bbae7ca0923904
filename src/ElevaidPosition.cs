using UnityEngine;

/// <summary>
/// A position in the scene, however it is given.
/// </summary>
public abstract class ElevaidPosition {

	/// <summary>
	/// The world position.
	/// </summary>
	public abstract Vector3 GetCoordinates ();
}
