namespace Schemas {

	/// <summary>
	/// The gender a person model is chosen from; Any takes every model.
	/// </summary>
	public enum GenderType {
		Any,
		Male,
		Female
	}
}
