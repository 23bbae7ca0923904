using Schemas;

/// <summary>
/// What a generated scenario starts from: the aircraft, the place of the accident, how many
/// passengers are on board (the user included) and the user's seat.
/// </summary>
public class ElevgenInitialDataType {

	public ElevgenAircraftModelType ElevgenAircraftModel;

	public PlaceType ElevgenPlace;

	public int ElevgenPassengerNumber;

	public SeatType ElevgenUserSeat;
}
