namespace Schemas {

	/// <summary>
	/// A position given by the name of the scene object that stands there.
	/// </summary>
	public class PlaceholderPositionType : PositionType {

		public string PlaceholderName { get; set; }
	}
}
