using System;

namespace Schemas {

	/// <summary>
	/// A behaviour a person is given at a time of the scenario.
	/// </summary>
	public class PersonBehaviorEventType {

		public DateTime TimeStamp { get; set; }

		public PersonBehaviorType Behavior { get; set; }
	}
}
