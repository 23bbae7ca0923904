using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The flight phases of a scenario in time order; the first starts the scenario.
	/// </summary>
	public class FlightPhaseTrackType {

		[XmlElement]
		public FlightPhaseEventType[] FlightPhaseEvent { get; set; }
	}
}
