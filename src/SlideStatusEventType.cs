using System;

namespace Schemas {

	/// <summary>
	/// Whether a slide can deploy, from a time of the scenario.
	/// </summary>
	public class SlideStatusEventType {

		public DateTime TimeStamp { get; set; }

		public bool Deployable { get; set; }
	}
}
