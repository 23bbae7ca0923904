namespace Schemas {

	/// <summary>
	/// An action a person can take: its name, and the side, door or slide it is aimed at, or null.
	/// </summary>
	public class PersonBehaviorType {

		public string Name { get; set; }

		public string Target { get; set; }
	}
}
