namespace Schemas {

	/// <summary>
	/// The kind of a smoke track; a scene object named "Smoke_" and the kind carries its source.
	/// </summary>
	public enum SmokeKindType {
		/// <summary>
		/// Smoke filling the cabin.
		/// </summary>
		Cabin
	}
}
