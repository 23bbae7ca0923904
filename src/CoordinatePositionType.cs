namespace Schemas {

	/// <summary>
	/// A position given by its coordinates.
	/// </summary>
	public class CoordinatePositionType : PositionType {

		public double X { get; set; }

		public double Y { get; set; }

		public double Z { get; set; }
	}
}
