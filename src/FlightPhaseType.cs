namespace Schemas {

	/// <summary>
	/// The phase of the flight; the scenario moves from one to the next at its flight-phase events,
	/// and PostImpact is the evacuation.
	/// </summary>
	public enum FlightPhaseType {
		Taxi,
		Takeoff,
		Cruise,
		Landing,
		PostImpact
	}
}
