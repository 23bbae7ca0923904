namespace Schemas {

	/// <summary>
	/// The kind of a water track; a scene object named "Water_" and the kind carries its source.
	/// </summary>
	public enum WaterKindType {
		/// <summary>
		/// Water coming into the cabin.
		/// </summary>
		Cabin
	}
}
