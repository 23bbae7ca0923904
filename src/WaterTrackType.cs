using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The events of one water source.
	/// </summary>
	public class WaterTrackType {

		public WaterKindType WaterKind { get; set; }

		[XmlElement]
		public WaterEventType[] WaterEvent { get; set; }
	}
}
