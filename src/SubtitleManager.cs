using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows the subtitles of what is said on the scene's subtitle text, the UI Text it sits on. A
/// subtitle stays for the time it takes to read it, or until the next one replaces it.
/// </summary>
public class SubtitleManager : MonoBehaviour {

	public static SubtitleManager subtitleManagerInstance;

	/// <summary>Reading time a character of the subtitle adds.</summary>
	public float secondsPerCharacter = 0.08f;

	Text subtitleText;

	void Awake () {
		subtitleManagerInstance = this;
		subtitleText = GetComponent<Text> ();
		subtitleText.text = string.Empty;
	}

	/// <summary>
	/// Shows the subtitle in place of the current one. The two characters \n in the text (written
	/// "\\n" by the callers) start a new line.
	/// </summary>
	public void StartNewSubtitle (string subtitle) {
		StopAllCoroutines ();
		StartCoroutine (Show (subtitle.Replace ("\\n", "\n")));
	}

	IEnumerator Show (string subtitle) {
		subtitleText.text = subtitle;
		yield return new WaitForSeconds (subtitle.Length * secondsPerCharacter);
		subtitleText.text = string.Empty;
	}
}
