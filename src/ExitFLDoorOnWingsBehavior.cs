/// <summary>
/// Goes out by a floor-level door that leads onto the wing, target: the user opens it if it is
/// shut, then steps out onto the wing.
/// </summary>
public class ExitFLDoorOnWingsBehavior : ExitOverwingDoorBehavior {

	protected override bool IsOpen () {
		door.StartForcingOpenFloorLevel ();
		return door.open;
	}
}
