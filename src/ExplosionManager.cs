using UnityEngine;

/// <summary>
/// An engine explosion of the level: its sound, on the same object, and its effect objects (fire,
/// smoke), hidden until it blows. Play blows it, Stop ends the sound while the effects burn on,
/// Reset puts everything back as before the explosion.
/// </summary>
public class ExplosionManager : MonoBehaviour {

	public static ExplosionManager instance;

	public GameObject[] effects = new GameObject[0];

	AudioSource explosionSound;

	void Awake () {
		instance = this;
		explosionSound = GetComponent<AudioSource> ();
	}

	public void Play () {
		foreach (GameObject effect in effects) {
			effect.SetActive (true);
		}
		explosionSound.Play ();
	}

	public void Stop () {
		explosionSound.Stop ();
	}

	public void Reset () {
		Stop ();
		foreach (GameObject effect in effects) {
			effect.SetActive (false);
		}
	}
}
