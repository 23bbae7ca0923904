namespace Schemas {

	/// <summary>
	/// How a person is while running a behaviour; a behaviour given none is Healthy.
	/// </summary>
	public enum HealthConditionType {
		Healthy,
		Dead
	}
}
