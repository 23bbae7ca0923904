/// <summary>
/// Goes out by an open floor-level door, target, onto its raft on the water: from the door's
/// AislePlace to its OutsideRespawnPlace at the raft's near end, the way out of an overwing exit.
/// </summary>
public class ExitFLDoorOnRaftBehavior : ExitOverwingDoorBehavior {
}
