namespace Schemas {

	/// <summary>
	/// A seat by row and letter.
	/// </summary>
	public class SeatType {

		public int Row { get; set; }

		public SeatColumnType Column { get; set; }
	}
}
