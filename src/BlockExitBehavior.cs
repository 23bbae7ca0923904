using UnityEngine;

/// <summary>
/// A crew member keeps passengers away from an exit that must not be used, calling to them.
/// </summary>
public class BlockExitBehavior : CrewCallBehavior {

	/// <summary>
	/// With play, calls the clip at this Resources path with its subtitle; without, stops calling.
	/// </summary>
	public void PlayClip (string path, bool play, string subtitle) {
		Call (play ? path : string.Empty, subtitle);
	}
}
