using Schemas;

/// <summary>
/// The layout of an aircraft model: its floor-level exits, and its seat rows (numbered from 1) and
/// columns, the left-hand columns first.
/// </summary>
public class AircraftDefinitionType {

	public FloorLevelExitType[] FloorLevelExits;

	public int SeatRows;

	public SeatColumnType[] SeatColumns;
}
