namespace Schemas {

	/// <summary>
	/// The full size of a box, in metres.
	/// </summary>
	public class SizeType {

		public double X { get; set; }

		public double Y { get; set; }

		public double Z { get; set; }
	}
}
