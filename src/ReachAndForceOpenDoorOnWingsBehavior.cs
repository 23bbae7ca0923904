/// <summary>
/// Goes out by an overwing exit, target, that should not be opened: the user forces it open as
/// any other, and the level decides what comes of it.
/// </summary>
public class ReachAndForceOpenDoorOnWingsBehavior : ReachAndExitDoorOnWingsBehavior {
}
