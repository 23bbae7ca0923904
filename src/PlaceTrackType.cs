using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The places of a scenario; the first is where the aircraft comes to rest.
	/// </summary>
	public class PlaceTrackType {

		[XmlElement]
		public PlaceEventType[] PlaceEvent { get; set; }
	}
}
