using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The events of one fire.
	/// </summary>
	public class FireTrackType {

		[XmlElement]
		public FireEventType[] FireEvent { get; set; }
	}
}
