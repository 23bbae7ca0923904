using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The status events of the door of one exit, named as its scene object.
	/// </summary>
	public class DoorStatusTrackType {

		public string ExitName { get; set; }

		[XmlElement]
		public DoorStatusEventType[] DoorStatusEvent { get; set; }
	}
}
