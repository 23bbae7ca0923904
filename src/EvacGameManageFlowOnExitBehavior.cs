using UnityEngine;

/// <summary>
/// A crew member at an exit directs the flow of passengers through it, calling to them.
/// </summary>
public class EvacGameManageFlowOnExitBehavior : CrewCallBehavior {

	/// <summary>
	/// Calls the clip at this Resources path with its subtitle; an empty path stops calling.
	/// </summary>
	public void PlayClip (string path, string subtitle) {
		Call (path, subtitle);
	}
}
