namespace Schemas {

	/// <summary>
	/// The size and place of a fire at a time of the scenario; between two events they change
	/// evenly.
	/// </summary>
	public class FireEventType : SourceEventType {
	}
}
