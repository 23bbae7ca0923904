namespace Schemas {

	/// <summary>
	/// The place the aircraft is at.
	/// </summary>
	public class PlaceEventType {

		public PlaceType Place { get; set; }
	}
}
