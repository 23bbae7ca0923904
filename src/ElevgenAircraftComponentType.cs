/// <summary>
/// A part of the aircraft that a scenario can break off or set on fire.
/// </summary>
public enum ElevgenAircraftComponentType {
	Head,
	Tail,
	LeftWing,
	RightWing,
	LeftEngine,
	RightEngine
}
