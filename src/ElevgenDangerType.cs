/// <summary>
/// The dangers of a scenario besides the damage. On water, the seconds the water takes to reach its
/// highest level, if specified.
/// </summary>
public class ElevgenDangerType {

	public double ElevgenWaterTimeToReachMaxLevel;

	public bool ElevgenWaterTimeToReachMaxLevelSpecified;
}
