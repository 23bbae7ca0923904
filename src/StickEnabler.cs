using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows an on-screen move stick, or its touch area, unless forceDisable hides it.
/// </summary>
public class StickEnabler : MonoBehaviour {

	public bool forceDisable;

	void Update () {
		GetComponent<Image> ().enabled = !forceDisable;
	}
}
