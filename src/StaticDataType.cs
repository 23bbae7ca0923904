namespace Schemas {

	/// <summary>
	/// What does not change during a scenario.
	/// </summary>
	public class StaticDataType {

		public MandatoryDataType MandatoryData { get; set; }
	}
}
