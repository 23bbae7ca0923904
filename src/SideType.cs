namespace Schemas {

	/// <summary>
	/// A side of the aircraft, as seen facing the front.
	/// </summary>
	public enum SideType {
		Left,
		Right
	}
}
