namespace Schemas {

	/// <summary>
	/// The mistake a generated passenger makes during the evacuation, if any.
	/// </summary>
	public enum PersonErrorType {
		None
	}
}
