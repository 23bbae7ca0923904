using UnityEngine;

/// <summary>
/// A behaviour a person runs as a component named after it (Name + "Behavior"): its name, its
/// target (a side, a door or an exit), and whether it has completed. A behaviour with no component
/// of its own, such as Idle, runs as this class: it keeps the person as they are until replaced.
/// </summary>
public class MelmevelBehavior : MonoBehaviour {

	public string behaviorName;
	public string target;
	public bool completed;

	/// <summary>
	/// Ends the behaviour, completed or cancelled: subclasses clean up, then call this, which stops
	/// and removes the component.
	/// </summary>
	public virtual void SafelyDestroy () {
		enabled = false;
		Destroy (this);
	}
}
