/// <summary>
/// The damage to one aircraft part: broken off, on fire, or both.
/// </summary>
public class ElevgenAircraftDamageSetType {

	public ElevgenAircraftComponentType ElevgenAircraftComponent;

	public bool ElevgenIsBroken;

	public bool ElevgenIsOnFire;
}
