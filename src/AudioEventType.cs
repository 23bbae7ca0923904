using System;

namespace Schemas {

	/// <summary>
	/// A clip an audio source plays from a time of the scenario, with its subtitles.
	/// </summary>
	public class AudioEventType {

		public DateTime TimeStamp { get; set; }

		/// <summary>
		/// The clip, as a path under the Resources folder "Sounds".
		/// </summary>
		public string ResourceName { get; set; }

		public bool Loop { get; set; }

		public double Volume { get; set; }

		public string Subtitle { get; set; }

		public string ItalianSubtitle { get; set; }
	}
}
