using UnityEngine;

/// <summary>
/// An engine explosion of the level: its sound, on the same object, and its effect objects (fire,
/// smoke), hidden until it blows. Play blows it, Stop ends the sound while the effects burn on.
/// </summary>
public class ExplosionManager : MonoBehaviour {

	public static ExplosionManager instance;

	public GameObject[] effects = new GameObject[0];

	AudioSource explosionSound;
	bool blown;

	void Awake () {
		instance = this;
		explosionSound = GetComponent<AudioSource> ();
	}

	public void Play () {
		blown = true;
		ShowEffects ();
		explosionSound.Play ();
	}

	public void Stop () {
		explosionSound.Stop ();
	}

	/// <summary>
	/// After a rewind: the effects of an explosion that has blown start over, as the level goes on
	/// from a time after it; one that has not blown stays hidden.
	/// </summary>
	public void Reset () {
		if (blown) {
			foreach (GameObject effect in effects) {
				effect.SetActive (false);
			}
			ShowEffects ();
		}
	}

	void ShowEffects () {
		foreach (GameObject effect in effects) {
			effect.SetActive (true);
		}
	}
}
