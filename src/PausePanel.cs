using UnityEngine;
using System.Collections;

/// <summary>
/// The pause menu: pausing stops game time and shows the panel, resuming hides it and lets time
/// run again. Its menu button leaves the level through the user controls.
/// </summary>
public class PausePanel : MonoBehaviour {

	public bool paused;
	public GameObject panel;
	public UserControls userControls;

	public void PauseGame () {
		paused = true;
		Time.timeScale = 0f;
		panel.SetActive (true);
	}

	public void ResumeGame () {
		paused = false;
		Time.timeScale = 1f;
		panel.SetActive (false);
	}

	/// <summary>
	/// Time runs again first, so the fade out to the menu can play.
	/// </summary>
	public void ReturnToMenu () {
		ResumeGame ();
		userControls.ReturnToMenu ();
	}
}
