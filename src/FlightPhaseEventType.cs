using System;

namespace Schemas {

	/// <summary>
	/// The flight phase the scenario enters at a time.
	/// </summary>
	public class FlightPhaseEventType {

		public DateTime TimeStamp { get; set; }

		public FlightPhaseType FlightPhase { get; set; }
	}
}
