using System;

namespace Schemas {

	/// <summary>
	/// The density, size and place of a smoke cloud at a time of the scenario; between two events
	/// they change evenly.
	/// </summary>
	public class SmokeEventType {

		public DateTime TimeStamp { get; set; }

		public double Density { get; set; }

		public SizeType Size { get; set; }

		public PositionType Position { get; set; }
	}
}
