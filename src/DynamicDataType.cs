using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// What happens during a scenario, track by track.
	/// </summary>
	public class DynamicDataType {

		public SettingTracksType SettingTracks { get; set; }

		[XmlElement]
		public PassengerTrackType[] PassengersTracks { get; set; }

		[XmlElement]
		public CrewTrackType[] CrewTracks { get; set; }

		public AircraftTracksType AircraftTracks { get; set; }

		[XmlElement]
		public AudioTrackType[] AudioTracks { get; set; }
	}
}
