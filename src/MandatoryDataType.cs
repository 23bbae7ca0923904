namespace Schemas {

	/// <summary>
	/// What every scenario must tell: how many passengers it has.
	/// </summary>
	public class MandatoryDataType {

		public int PassengerNumber { get; set; }
	}
}
