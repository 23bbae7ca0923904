namespace Schemas {

	/// <summary>
	/// The age range a passenger model is chosen from; Any takes every model.
	/// </summary>
	public enum AgeRangeType {
		Any,
		Adult,
		Child
	}
}
