namespace Schemas {

	/// <summary>
	/// The letter of a seat in its row, from the left-hand windows; aircraft skip the letter I.
	/// </summary>
	public enum SeatColumnType {
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		J,
		K
	}
}
