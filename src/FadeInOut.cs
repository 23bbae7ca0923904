/*
 * Animates the Image's alpha linearly each frame; each fade starts from fully black or fully
 * clear, not from the current alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// A full-screen black image over the scene: FadeIn clears it, FadeOut darkens it.
/// </summary>
public class FadeInOut : MonoBehaviour {

	public static FadeInOut instance;
	Image fadeImage;

	void Awake () {
		instance = this;
		fadeImage = GetComponent<Image>();
	}

	public void FadeIn (float seconds) {
		// Stopping a running fade keeps two fades from setting the colour at once.
		StopAllCoroutines ();
		StartCoroutine (Fade (1f, 0f, seconds));
	}

	public void FadeOut (float seconds) {
		StopAllCoroutines ();
		StartCoroutine (Fade (0f, 1f, seconds));
	}

	IEnumerator Fade (float from, float to, float seconds) {
		for (float time = 0; time < seconds; time += Time.deltaTime) {
			fadeImage.color = new Color (0, 0, 0, Mathf.Lerp (from, to, time / seconds));
			yield return null;
		}
		// Lands exactly on the target, even when seconds is 0 and the loop never runs.
		fadeImage.color = new Color (0, 0, 0, to);
	}
}
