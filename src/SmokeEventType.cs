namespace Schemas {

	/// <summary>
	/// The density, size and place of a smoke cloud at a time of the scenario; between two events
	/// they change evenly.
	/// </summary>
	public class SmokeEventType : SourceEventType {

		public double Density { get; set; }
	}
}
