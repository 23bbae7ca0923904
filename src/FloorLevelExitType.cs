using Schemas;

/// <summary>
/// An exit of an aircraft model. Name is the scene object of the exit (with its Door and Slide);
/// Row is the seat row it is beside, 0 in front of the first row.
/// </summary>
public class FloorLevelExitType {

	public string Name;

	public bool IsOnWings;

	public SideType Side;

	public int Row;
}
