using UnityEngine;

/// <summary>
/// The aircraft's emergency lighting, its children: off from the start until On switches it on
/// after the impact.
/// </summary>
public class EmergencyLightManager : MonoBehaviour {

	void Awake () {
		Show (false);
	}

	/// <summary>
	/// Switches the emergency lights on; a call once they are on changes nothing.
	/// </summary>
	public void On () {
		Show (true);
	}

	void Show (bool shown) {
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).gameObject.SetActive (shown);
	}
}
