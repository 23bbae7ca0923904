/// <summary>
/// A scenario of the mission generator and level editor: the aircraft and place, the damage to each
/// aircraft part and the dangers. ElevgenUtils translates it into an emergency scenario.
/// </summary>
public class ElevgenScenarioType {

	public ElevgenInitialDataType ElevgenInitialData;

	/// <summary>
	/// One entry an aircraft part; a part with no entry is intact.
	/// </summary>
	public ElevgenAircraftDamageSetType[] ElevgenAircraftDamageSet;

	public ElevgenDangerType ElevgenDanger;
}
