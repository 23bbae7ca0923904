using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The events of one smoke cloud.
	/// </summary>
	public class SmokeTrackType {

		public SmokeKindType SmokeKind { get; set; }

		[XmlElement]
		public SmokeEventType[] SmokeEvent { get; set; }
	}
}
