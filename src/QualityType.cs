namespace Schemas {

	/// <summary>
	/// The detail of a passenger model: Low, High, or Any for either.
	/// </summary>
	public enum QualityType {
		Any,
		Low,
		High
	}
}
