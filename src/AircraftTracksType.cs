using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The tracks of the aircraft: doors, slides, water, smoke and fire; the last three may be
	/// missing.
	/// </summary>
	public class AircraftTracksType {

		[XmlElement]
		public DoorStatusTrackType[] DoorStatusTrack { get; set; }

		[XmlElement]
		public SlideStatusTrackType[] SlideStatusTrack { get; set; }

		[XmlElement]
		public WaterTrackType[] WaterTrack { get; set; }

		[XmlElement]
		public SmokeTrackType[] SmokeTrack { get; set; }

		[XmlElement]
		public FireTrackType[] FireTrack { get; set; }
	}
}
