using System;

namespace Schemas {

	/// <summary>
	/// A change of a water source at a time of the scenario.
	/// </summary>
	public class WaterEventType {

		public DateTime TimeStamp { get; set; }
	}
}
