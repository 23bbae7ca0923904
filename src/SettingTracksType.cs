namespace Schemas {

	/// <summary>
	/// The tracks of the setting: flight phases and places.
	/// </summary>
	public class SettingTracksType {

		public FlightPhaseTrackType FlightPhaseTrack { get; set; }

		public PlaceTrackType PlaceTrack { get; set; }
	}
}
