using System.Collections;
using UnityEngine;

/// <summary>
/// A user behaviour that plays out by itself with the controls off, such as going out by an exit:
/// once its sequence has ended the controls come back and it has completed.
/// </summary>
public abstract class UserScriptedBehavior : MelmevelBehavior {

	protected UserPassenger user;
	UserControls controls;

	void Start () {
		completed = false;
		user = GetComponent<UserPassenger> ();
		controls = GetComponent<UserControls> ();
		controls.DisableInteraction (false);
		StartCoroutine (Run ());
	}

	protected abstract IEnumerator Play ();

	IEnumerator Run () {
		yield return StartCoroutine (Play ());
		// During a game over the error manager gives the controls back itself.
		if (SimulationManager.simulationManagerInstance.simulationClockSpeed > 0f) {
			controls.EnableInteraction ();
		}
		completed = true;
	}

	/// <summary>
	/// Moves the user smoothly to the place, turning to face as it faces, over the seconds.
	/// </summary>
	protected IEnumerator GlideTo (Transform place, float seconds) {
		Vector3 fromPosition = transform.position;
		Quaternion fromRotation = transform.rotation;
		for (float time = 0f; time < seconds; time += Time.deltaTime) {
			float alpha = Mathf.SmoothStep (0f, 1f, time / seconds);
			transform.position = Vector3.Lerp (fromPosition, place.position, alpha);
			transform.rotation = Quaternion.Slerp (fromRotation, place.rotation, alpha);
			yield return null;
		}
		transform.position = place.position;
		transform.rotation = place.rotation;
	}
}
