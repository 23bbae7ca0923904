using UnityEngine;

/// <summary>
/// A trigger volume that tells the level whether the user stands inside it.
/// </summary>
public class RedirectCollider : MonoBehaviour {

	public bool userIsIn;

	void OnTriggerEnter (Collider other) {
		if (other.GetComponent<UserPassenger> ())
			userIsIn = true;
	}

	void OnTriggerExit (Collider other) {
		if (other.GetComponent<UserPassenger> ())
			userIsIn = false;
	}
}
