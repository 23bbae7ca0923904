using System;

namespace Schemas {

	/// <summary>
	/// Whether a door can be opened, from a time of the scenario.
	/// </summary>
	public class DoorStatusEventType {

		public DateTime TimeStamp { get; set; }

		public bool Openable { get; set; }
	}
}
