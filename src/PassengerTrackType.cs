using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// A passenger of a scenario: the first tag names the passenger ("User" for the user), the
	/// model is chosen by quality, gender and age range, then the seat, the behaviours in time
	/// order and the mistake the passenger makes.
	/// </summary>
	public class PassengerTrackType {

		[XmlElement]
		public string[] Tag { get; set; }

		public QualityType Quality { get; set; }

		public GenderType Gender { get; set; }

		public AgeRangeType AgeRange { get; set; }

		public SeatType InitialSeat { get; set; }

		[XmlElement]
		public PersonBehaviorEventType[] PersonBehaviorEvent { get; set; }

		public PersonErrorType Error { get; set; }
	}
}
