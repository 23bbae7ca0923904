using System.Xml.Serialization;

namespace Schemas {

	/// <summary>
	/// The clips of one audio source, placed at a scene object.
	/// </summary>
	public class AudioTrackType {

		public PlaceholderPositionType Source { get; set; }

		[XmlElement]
		public AudioEventType[] AudioEvent { get; set; }
	}
}
