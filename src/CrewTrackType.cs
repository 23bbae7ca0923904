using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// A crew member of a scenario: the first tag names them, then the model gender, where they
	/// stand and their behaviours in time order.
	/// </summary>
	public class CrewTrackType {

		[XmlElement]
		public string[] Tag { get; set; }

		public GenderType Gender { get; set; }

		public PositionType InitialPosition { get; set; }

		[XmlElement]
		public PersonBehaviorEventType[] PersonBehaviorEvent { get; set; }
	}
}
