using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// A sound placeholder of the scenario. The simulation manager sets the clip of each due audio
/// event on audioSource and raises newAudioEvent; the next frame plays it and shows its subtitle.
/// </summary>
public class ElevaidAudioSource : MonoBehaviour {

	public Queue<AudioEventType> audioEventQueue;
	public AudioSource audioSource;

	/// <summary>
	/// The subtitle of the new clip; empty for none.
	/// </summary>
	public string subtitle;
	public bool newAudioEvent;

	void Awake () {
		audioSource = GetComponent<AudioSource> ();
	}

	void Update () {
		if (!newAudioEvent) {
			return;
		}
		newAudioEvent = false;
		audioSource.Play ();
		if (!string.IsNullOrEmpty (subtitle) && SubtitleManager.subtitleManagerInstance) {
			SubtitleManager.subtitleManagerInstance.StartNewSubtitle (subtitle);
		}
	}
}
