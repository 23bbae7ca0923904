namespace Schemas {

	/// <summary>
	/// An action a person can take: its name, the side, door or slide it is aimed at, or null, and
	/// the health the person has while taking it.
	/// </summary>
	public class PersonBehaviorType {

		public string Name { get; set; }

		public string Target { get; set; }

		public HealthConditionType HealthCondition { get; set; }
	}
}
