namespace Schemas {

	/// <summary>
	/// An emergency scenario: a level's data file, or what the generator builds for a mission.
	/// </summary>
	public class EmergencyScenarioType {

		public StaticDataType StaticData { get; set; }

		public DynamicDataType DynamicData { get; set; }
	}
}
