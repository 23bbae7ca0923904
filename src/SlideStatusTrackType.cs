using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The status events of the slide of one exit, named as its scene object.
	/// </summary>
	public class SlideStatusTrackType {

		public string ExitName { get; set; }

		[XmlElement]
		public SlideStatusEventType[] SlideStatusEvent { get; set; }
	}
}
