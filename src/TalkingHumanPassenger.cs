using UnityEngine;

/// <summary>
/// A passenger who speaks to the user: while the voice on its AudioSource plays, its animator
/// shows it talking.
/// </summary>
public class TalkingHumanPassenger : MonoBehaviour {

	AudioSource voice;
	Animator animator;

	void Start () {
		voice = GetComponent<AudioSource> ();
		animator = GetComponent<Animator> ();
	}

	void Update () {
		animator.SetBool ("Talking", voice.isPlaying);
	}
}
