using UnityEngine;
using System.Collections;

/// <summary>
/// An aircraft door. Once it is told to open it swings open over openingSeconds, and then it is
/// open.
/// </summary>
public class Door : MonoBehaviour {

	public bool open;
	public float openingSeconds = 2f;

	bool opening;
	float openedFor;

	/// <summary>
	/// Starts opening a floor-level door; a call while it opens, or once it is open, changes nothing.
	/// </summary>
	public void StartForcingOpenFloorLevel () {
		opening = true;
	}

	void Update () {
		if (!opening || open)
			return;
		openedFor += Time.deltaTime;
		if (openedFor >= openingSeconds)
			open = true;
	}
}
