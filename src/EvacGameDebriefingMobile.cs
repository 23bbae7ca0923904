/*
 * Builds the end-of-level debriefing from the values held by the EvacGameLogger instance. It has
 * an error screen that lists each error kind that occurred with its count and penalty, and a score
 * screen with the medal and rating time. With no errors the score screen opens at once; otherwise
 * ForwardPressed switches to it. The achievementUnlocked flag lets the achievement and score
 * upload run only once, whichever of the 3 s timer, Escape, Forward or Replay reaches it first.
 * Leaving fades out, then loads the menu, the knowledge test, or the same level again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System;

public class EvacGameDebriefingMobile : MonoBehaviour {

	private String[] completionTimeText;
	private String[] achievementText;
	private Scrollbar fatalScrollbar;
	private Scrollbar nonFatalScrollbar;
	private Animator fatalAnimator;
	private Animator nonFatalAnimator;
	private GameObject scoreDebriefing;
	private GameObject errorDebriefing;
	private GameObject ratingPanel;
	/// <summary>
	/// Set once UnlockAchievementAndSendTimeScore has been called. Every caller checks this flag
	/// first.
	/// </summary>
	private bool achievementUnlocked;

	public Animator scoreAnimator;

	// Use this for initialization
	void Start () {

		ratingPanel = GameObject.Find ("Rating");
		ratingPanel.SetActive (false);

		// Penalty time: play time subtracted from the rating time, e.g. timeScore 200 and
		// 140.7 s played gives 60, shown as "1m 00s"; a negative result gives negative minutes and
		// seconds.
		int penaltySeconds = EvacGameLogger.loggerInstance.timeScore - (int)EvacGameLogger.loggerInstance.playSeconds;
		int penaltyMin = penaltySeconds / 60;
		int penaltySec = penaltySeconds % 60;
		
		transform.Find("ErrorDebriefing/Base/PenaltyTime").GetComponent<Text>().text = penaltyMin + "m " + (penaltySec).ToString("00") + "s";
		transform.Find("ErrorDebriefing/Base/EvacuationTime").GetComponent<Text>().text = (int)EvacGameLogger.loggerInstance.playSeconds/60 + "m " + ((int)EvacGameLogger.loggerInstance.playSeconds%60).ToString("00") + "s";

		int fatalErrorCount = 0;
		string errorText = string.Empty;
		string errorMultText = string.Empty;
		string errorPenaltyText = string.Empty;

		// The logger error arrays are indexed by enum ordinal, so they must cover every
		// FatalErrorCause. Each occurrence shows +15; for example, 2 occurrences list x2 and +30.
		for (int i = 0; i < EvacGameErrorManager.FatalErrorCause.GetNames(typeof(EvacGameErrorManager.FatalErrorCause)).Length; i++) {
			if (EvacGameLogger.loggerInstance.fatalErrors[i] > 0) {
				errorText += EvacGameErrorManager.errorManagerInstance.GetFatalErrorMessage((EvacGameErrorManager.FatalErrorCause) i) + "\n";
				errorMultText += "x" + EvacGameLogger.loggerInstance.fatalErrors[i] + "\n";
				errorPenaltyText += "+" + (EvacGameLogger.loggerInstance.fatalErrors[i]*15) + "\n";
				fatalErrorCount++;
			}
		}

		int nonFatalErrorCount = 0;

		// Lists non-fatal errors the same way at +5 each. The three text columns stay aligned
		// because each entry adds exactly one line to all three.
		for (int i = 0; i < EvacGameErrorManager.NonFatalErrorCause.GetNames(typeof(EvacGameErrorManager.NonFatalErrorCause)).Length; i++) {
			if (EvacGameLogger.loggerInstance.nonFatalErrors[i] != 0) {
				errorText += EvacGameErrorManager.errorManagerInstance.GetNonFatalErrorMessage((EvacGameErrorManager.NonFatalErrorCause) i) + "\n";
				errorMultText += "x" + EvacGameLogger.loggerInstance.nonFatalErrors[i] + "\n";
				errorPenaltyText +=  "+" + (EvacGameLogger.loggerInstance.nonFatalErrors[i]*5) + "\n";
				nonFatalErrorCount++;
			}
		}
		// Sets the content height to 40 per listed row with a minimum of 200. For example, 7 rows
		// give 280, while 3 rows stay at 200.
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content").GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, Mathf.Max (200, 40 * (fatalErrorCount + nonFatalErrorCount)));
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorDescriptionText").GetComponent<Text> ().text = errorText;
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorMultiplierText").GetComponent<Text> ().text = errorMultText;
		transform.Find ("ErrorDebriefing/Base/Scroll/Viewport/Content/ErrorPenaltyText").GetComponent<Text> ().text = errorPenaltyText;

		UnityEngine.Object[] medals = Resources.LoadAll("Medals");
		// Looks up the sprite by currentBadge plus "Medal". If no sprite matches, Array.Find
		// returns null and the image gets no sprite.
		transform.Find ("ScoreDebriefing/Base/Trophy").GetComponent<Image> ().sprite = (Sprite)System.Array.Find(medals, x => x.name == (EvacGameLogger.loggerInstance.currentBadge+"Medal"));

		transform.Find ("ScoreDebriefing/Base/TimeScore").GetComponent<Text> ().text = EvacGameLogger.loggerInstance.timeScore/60 + "m " + (EvacGameLogger.loggerInstance.timeScore%60).ToString("00") + "s";

		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		achievementUnlocked = false;

		scoreDebriefing = GameObject.Find("ScoreDebriefing");
		errorDebriefing = GameObject.Find("ErrorDebriefing");

		// Any error opens the error screen first. With none, the score screen opens directly and
		// runs the same steps ForwardPressed runs after the error screen.
		if (nonFatalErrorCount + fatalErrorCount > 0) {
			scoreDebriefing.SetActive (false);
		} else {
			errorDebriefing.SetActive (false);
			
			StartCoroutine (UnlockAchievement ());
			
			// A trophy delays the music to 3.5 s, compared with 0.6 s without one, and hides the
			// no-trophy label.
			if (EvacGameLogger.loggerInstance.currentBadge != "None") {
				transform.Find ("ScoreDebriefing/Base/TrophyLabelNone").gameObject.SetActive (false);
				scoreAnimator.SetBool ("Trophy", true);
				StartCoroutine (StartBaseMusic (3.5f));
			} else {
				scoreAnimator.SetBool ("Trophy", false);
				StartCoroutine (StartBaseMusic (0.6f));
			}
		}

		StartCoroutine (FadeIn ());
	}
	
	// Update is called once per frame
	void Update () {
		// Escape sends the pending upload, then leaves the scene.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!achievementUnlocked) {
				EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
				achievementUnlocked = true;
			}
			StartCoroutine (FadeOutAndLoadMenu ());
		}
	}

	/// <summary>
	/// Forward steps from the error screen to the score screen, then to the optional rating screen,
	/// then out, depending on which panel is active.
	/// </summary>
	public void ForwardPressed() {
		if (ratingPanel.activeSelf) {
			PlayerPrefs.SetInt("RatingShown", 1);
			PlayerPrefs.Save();

			if (!achievementUnlocked) {
				EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
				achievementUnlocked = true;
			}
			StartCoroutine(FadeOutAndLoadMenu());
		} else if (scoreDebriefing.activeSelf) {
			// The rating prompt appears only after level 2 and only until RatingShown is set,
			// which happens when the user passes it.
			if (EvacGameLogger.loggerInstance.levelNum == 2 && PlayerPrefs.GetInt("RatingShown", 0) == 0) {
				ratingPanel.SetActive (true);
				scoreDebriefing.SetActive (false);
			} else {
				if (!achievementUnlocked) {
					EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
					achievementUnlocked = true;
				}
				StartCoroutine (FadeOutAndLoadMenu ());
			}
		} else {
			// Moving on from the error screen repeats the medal, music and 3 s achievement steps
			// from Start.
			scoreDebriefing.SetActive(true);
			errorDebriefing.SetActive(false);

			StartCoroutine (UnlockAchievement ());

			if (EvacGameLogger.loggerInstance.currentBadge != "None") {
				transform.Find ("ScoreDebriefing/Base/TrophyLabelNone").gameObject.SetActive(false);
				scoreAnimator.SetBool("Trophy", true);
				StartCoroutine(StartBaseMusic(3.5f));
			} else {
				scoreAnimator.SetBool("Trophy", false);
				StartCoroutine(StartBaseMusic(0.6f));
			}
		}
	}

	private IEnumerator StartBaseMusic (float delay) {
		yield return new WaitForSeconds (delay);
		GetComponent<AudioSource>().Play ();
	}

	private IEnumerator UnlockAchievement() {
		// The 3 s wait lets the score screen appear before the upload. If Escape, Forward or
		// Replay has already sent it, this does nothing.
		yield return new WaitForSeconds (3f);
		if (!achievementUnlocked) {
			EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
			achievementUnlocked = true;
		}
	}

	/// <summary>
	/// Sends the results first, because FadeAndLoadLevel destroys the logger object that holds
	/// them.
	/// </summary>
	public void Replay() {
		if (!achievementUnlocked) {
			EvacGameLogger.loggerInstance.UnlockAchievementAndSendTimeScore ();
			achievementUnlocked = true;
		}
		StartCoroutine(FadeAndLoadLevel ());
	}

	private IEnumerator FadeIn (){
		yield return new WaitForSeconds (0.25f);
		FadeInOut.instance.FadeIn (1f);
	}

	private IEnumerator FadeOutAndLoadMenu () {
		FadeInOut.instance.FadeOut (1f);
		// Waits 0.1 s past the 1 s fade so the screen is fully dark before the scene changes.
		yield return new WaitForSeconds (1.1f);
		// After level 4, loads the knowledge test if the first test was completed and the second
		// not yet proposed. EGKnowledgeTestManager sets both of these flags.
		if (EvacGameLogger.loggerInstance.levelNum == 4 && PlayerPrefs.GetInt("FirstTestCompleted", 0) == 1 && PlayerPrefs.GetInt("SecondTestProposed", 0) == 0) {
			SceneManager.LoadScene ("EG_Test");
		} else {
			SceneManager.LoadScene ("EG_Menu_Mobile");
		}
	}

	private IEnumerator FadeAndLoadLevel () {
		string sceneName = string.Empty;
		// Maps levelNum 0 to 6 to the scene that is replayed.
		switch (EvacGameLogger.loggerInstance.levelNum) {
			case 0: sceneName = "EG00_Tutorial_A320"; break;
			case 1: sceneName = "EG01_Overrun_777"; break;
			case 2: sceneName = "EG02_UnplannedDitching_A320"; break;
			case 3: sceneName = "EG03_AFatalEncounter"; break;
			case 4: sceneName = "EG04_Survivor"; break;
			case 5: sceneName = "EG05_RejectedTakeOff"; break;
			case 6: sceneName = "EG06_CabinSmoke"; break;
		}
		// Removes the logger object before the level reloads; Replay has already sent its results.
		Destroy(EvacGameLogger.loggerInstance.gameObject);
		FadeInOut.instance.FadeOut (0.3f);
		yield return new WaitForSeconds (0.3f);
		SceneManager.LoadScene(sceneName);
	}

	public void OpenStore(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=it.garviza.melvavio.prepareforimpact");
	}

	public void SendFeedback(){
		string email = "gartevia@gmail.com";
		
		// EscapeURL turns spaces into plus signs, which a mailto link keeps literally, so they are
		// replaced with %20.
		string subject = WWW.EscapeURL("Prepare for Impact - Feedback").Replace("+","%20");
		
		string body = WWW.EscapeURL(string.Empty).Replace("+","%20");
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
}
