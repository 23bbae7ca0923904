/// <summary>
/// The aircraft models a generated scenario can use.
/// </summary>
public enum ElevgenAircraftModelType {
	A320
}
