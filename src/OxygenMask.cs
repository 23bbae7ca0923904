using UnityEngine;

/// <summary>
/// An oxygen mask in its compartment over a seat, hidden until the masks drop. It is not free
/// while someone wears it; once CanDetach is called, after the landing, a wearer who gets up
/// pulls it off and leaves it hanging.
/// </summary>
public class OxygenMask : MonoBehaviour {

	public bool free = true;
	public bool dropped;
	public bool detachable;
	/// <summary>
	/// The lid of the compartment the mask drops from.
	/// </summary>
	public Transform door;
	UserPassenger wearer;

	void Update () {
		if (detachable && wearer && !wearer.isSeated) {
			wearer.oxygenMask = null;
			wearer = null;
			free = true;
		}
	}

	public void Drop () {
		dropped = true;
		GetComponent<Renderer> ().enabled = true;
	}

	public void CanDetach () {
		detachable = true;
	}

	public void PutOn (UserPassenger user) {
		free = false;
		wearer = user;
		user.oxygenMask = this;
	}

	/// <summary>
	/// The free mask that has dropped within reach of the position, on the floor plan, or null.
	/// </summary>
	public static OxygenMask WithinReach (Vector3 position) {
		foreach (OxygenMask mask in FindObjectsOfType<OxygenMask> ()) {
			if (mask.dropped && mask.free && Utils.FloorDistance (mask.transform.position, position) < 0.25f) {
				return mask;
			}
		}
		return null;
	}
}
