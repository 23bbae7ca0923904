/*
 * Runs a twelve-question multiple-choice test shown as a chain of MobileMenu screens, records the
 * options the user ticks, and submits a scored JSON record through DBManager. Start picks the
 * opening screen from a PlayerPrefs flag, and prePost tags the record 0 or 1 to match. ShowMenu
 * moves between screens, keeps the user on a question until an option is ticked, and scores the
 * test on reaching Results. The testSent flag lets CalculateAndSubmitResult run only once, whether
 * the user finishes the test or quits through QuitTest.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class EGKnowledgeTestManager : MonoBehaviour {

	/// <summary>
	/// The enum names supply the option letters in the submitted field keys, so a question can have
	/// at most six options.
	/// </summary>
	private enum AnswerLetters { A, B, C, D, E, F };

	private MobileMenu currentMenu;

	public MobileMenu requestFirst;
	public MobileMenu requestSecond;

	/// <summary>
	/// These are jagged arrays with one row per question. Each userAnswers row must be as long as
	/// its correctAnswers row, because scoring compares them index by index.
	/// </summary>
	private bool[][] userAnswers;
	private bool[][] correctAnswers;

	private Sprite toggleActiveSprite;
	private Sprite toggleDeactiveSprite;

	//DB Fields
	private int prePost;
	private DateTime startTime;
	private int timezone;
	/// <summary>
	/// Holds the zero-based index of the last question screen shown: -1 before any, and 12 once
	/// Results opens. It drives both the empty-answer check in ShowMenu and how many questions are
	/// scored.
	/// </summary>
	private int lastCompletedQuestion;
	private bool testSent;

	private GameObject blockNext;
	private GameObject requestExit;

	private float testDuration;


	// Use this for initialization
	void Start () {

		blockNext = GameObject.Find("BlockNext");
		blockNext.SetActive(false);

		requestExit = GameObject.Find("Request_Exit");
		requestExit.SetActive(false);

		// CalculateAndSubmitResult sets FirstTestProposed, so once any first test is submitted,
		// even an abandoned one, later visits open the second request screen.
		if (PlayerPrefs.GetInt("FirstTestProposed", 0) == 0) {
			prePost = 0;
			ShowMenu(requestFirst);
		} else {
			prePost = 1;
			ShowMenu(requestSecond);
		}

		userAnswers = new bool[12][];

		userAnswers[ 0] = new bool[5];
		userAnswers[ 1] = new bool[4];
		userAnswers[ 2] = new bool[5];
		userAnswers[ 3] = new bool[6];
		userAnswers[ 4] = new bool[6];
		userAnswers[ 5] = new bool[6];
		userAnswers[ 6] = new bool[5];
		userAnswers[ 7] = new bool[5];
		userAnswers[ 8] = new bool[5];
		userAnswers[ 9] = new bool[5];
		userAnswers[10] = new bool[5];
		userAnswers[11] = new bool[5];

		correctAnswers = new bool[12][];

		correctAnswers[ 0] = new bool[] { false,  true,  true,  true, false };
		correctAnswers[ 1] = new bool[] { false,  true, false, false        };
		correctAnswers[ 2] = new bool[] { false, false, false,  true, false };
		correctAnswers[ 3] = new bool[] { false, false,  true, false, false, false };
		correctAnswers[ 4] = new bool[] { false, false,  true,  true, false, false };
		correctAnswers[ 5] = new bool[] { false, false, false, false,  true, false };
		correctAnswers[ 6] = new bool[] { false,  true,  true, false, false };
		correctAnswers[ 7] = new bool[] { false, false, false, false,  true };
		correctAnswers[ 8] = new bool[] { false, false, false,  true, false };
		correctAnswers[ 9] = new bool[] { false,  true, false, false, false };
		correctAnswers[10] = new bool[] { false, false,  true,  true, false };
		correctAnswers[11] = new bool[] {  true, false,  true, false, false };

		toggleActiveSprite = Resources.Load<Sprite>("Toggle_Active");
		toggleDeactiveSprite = Resources.Load<Sprite>("Toggle_Deactive");

		//Set start time
		startTime = DateTime.Now;
		// Takes the whole-hour UTC offset and removes an hour during daylight saving. For example,
		// UTC+2 in summer gives 1. Offset.Hours drops the minutes, so +5:30 gives 5.
		timezone = DateTimeOffset.Now.Offset.Hours - (!DateTimeOffset.Now.LocalDateTime.IsDaylightSavingTime() ? 0 : 1);
		lastCompletedQuestion = -1;
		testSent = false;

		testDuration = 0f;
	}

	void Update () {
		// Escape closes an open exit prompt. On Results it quits at once; on any other screen it
		// asks for confirmation.
		if (Input.GetKeyDown (KeyCode.Escape) && currentMenu != null) {
			if (requestExit.activeSelf)
				requestExit.SetActive (false);
			else {
				if (currentMenu.name.Equals("Results"))
					QuitTest ();
				else
					requestExit.SetActive (true);
			}
		}

		// Counts every frame from Start, including time spent on the exit prompt.
		testDuration += Time.deltaTime;
	}

	/// <summary>
	/// Results has already submitted, so testSent stops a quit from there from sending a second
	/// record.
	/// </summary>
	public void QuitTest() {
		if (!testSent)
			CalculateAndSubmitResult();
		SceneManager.LoadScene("EG_Menu_Mobile");
	}

	private int CalculateAndSubmitResult () {

		int durationInSeconds = Mathf.RoundToInt(testDuration);

		// Records which sitting was submitted. Start and the debriefing scene read these flags to
		// choose what to show next.
		if (PlayerPrefs.GetInt ("FirstTestProposed", 0) == 0) {
			PlayerPrefs.SetInt ("FirstTestProposed", 1);
		} else {
			PlayerPrefs.SetInt ("SecondTestProposed", 1);
		}
		PlayerPrefs.Save();

		DateTime endTime = DateTime.Now;

		JSONObject jsonResult = new JSONObject (JSONObject.Type.OBJECT);
		//Device param
		string deviceId = PlayerPrefs.GetString("DeviceID", string.Empty);
		// Stores the identifier once, so every later submission from the device reuses it.
		if (deviceId.Equals (string.Empty)) {
			deviceId = SystemInfo.deviceUniqueIdentifier;
			PlayerPrefs.SetString ("DeviceID", deviceId);
			PlayerPrefs.Save ();
		}
		jsonResult.AddField ("DeviceID", deviceId);

		//App version
		jsonResult.AddField ("PrePost", prePost);
		jsonResult.AddField ("Version", "1.0.1f");

		//Time param
		jsonResult.AddField ("StartTime", (startTime).ToString("yyyy-MM-dd-HH-mm-ss"));
		jsonResult.AddField ("StopTime", endTime.ToString("yyyy-MM-dd-HH-mm-ss"));
		jsonResult.AddField ("Timezone", timezone);
		jsonResult.AddField ("TimeToComplete", durationInSeconds);

		//Score
		jsonResult.AddField ("ScoreLv1", PlayerPrefs.GetInt("LV1BestTimeScore", -1));
		jsonResult.AddField ("ScoreLv2", PlayerPrefs.GetInt("LV2BestTimeScore", -1));
		jsonResult.AddField ("ScoreLv3", PlayerPrefs.GetInt("LV3BestTimeScore", -1));
		jsonResult.AddField ("ScoreLv4", PlayerPrefs.GetInt("LV4BestTimeScore", -1));

		//Test params
		jsonResult.AddField ("LastCompletedQuestion", lastCompletedQuestion);

		int correctAnswers = 0;
		int testPoints = 0;

		//Add single answers
		for (int i = 0; i < userAnswers.Length; i++) {
			bool correctQuestion = true;
			for (int j = 0; j < userAnswers[i].Length; j++) {
				if (userAnswers[i][j]) {
					jsonResult.AddField("Q" + (i+1) + AnswerLetters.GetNames(typeof(AnswerLetters))[j], 1);
				} else {
					jsonResult.AddField("Q" + (i+1) + AnswerLetters.GetNames(typeof(AnswerLetters))[j], 0);
				}
				if (i < lastCompletedQuestion) {
					// The local correctAnswers counter hides the field, so the answer key is
					// reached through this.
					if (userAnswers[i][j] == this.correctAnswers[i][j])
						testPoints++;
					else
						correctQuestion = false;
				} else {
					correctQuestion = false;
				}		
			}
			if (correctQuestion) {
				correctAnswers++;
			}
		}
		jsonResult.AddField("CorrectQuestions", correctAnswers);
		jsonResult.AddField("TestScore", testPoints);

		DBManager.saveData("KnowledgeTest", jsonResult);
		DBManager.sendData();

		testSent = true;

		return correctAnswers;
	}

	/// <summary>
	/// Leaving a question screen needs at least one ticked option for that question. With none
	/// ticked, BlockNext appears and the current screen stays open.
	/// </summary>
	public void ShowMenu(MobileMenu menu) {

		if (currentMenu != null) {
			if (currentMenu.name.StartsWith ("Question")) {
				bool optionChecked = false;
				for (int i = 0; i < userAnswers[lastCompletedQuestion].Length; i++) {
					if (userAnswers[lastCompletedQuestion][i])
						optionChecked = true;
				}
				if (!optionChecked) {
					blockNext.SetActive (true);
					return;
				}
			}
			currentMenu.IsOpen = false;
		}
		currentMenu = menu;
		if (currentMenu != null) {
			currentMenu.IsOpen = true;
			if (currentMenu.name.StartsWith ("Question")) {
				// Screen names follow Question_N, with N starting at 1, so Question_5 gives index
				// 4. If the part after the underscore is not a number, Int32.Parse throws.
				lastCompletedQuestion = (Int32.Parse(currentMenu.name.Split('_')[1])-1);
			}
			if (currentMenu.name.Equals ("Results")) {
				// Setting the index to 12 before scoring makes all twelve questions eligible for
				// points.
				lastCompletedQuestion = 12;

				//Calculate and submit
				int correctAnswers = CalculateAndSubmitResult ();

				PlayerPrefs.SetInt("FirstTestCompleted", 1);
				PlayerPrefs.Save ();

				// The percentage uses integer division and rounds down. For example, 7 correct
				// gives 700/12 = 58%.
				GameObject.Find ("TestGUI/Results/Base/ResultText").GetComponent<Text>().text = (correctAnswers*100/12) + "% correct (" + correctAnswers + " out of 12)";
			}
		}
	}

	/// <summary>
	/// questionID packs the question index times ten plus the option index. For example, 34 means
	/// index 3 (Q4) and option index 4 (E).
	/// </summary>
	public void ChangeAnswer (int questionID) {
		blockNext.SetActive (false);

		int question = questionID/10;
		int answer = questionID%10;

		// Flips the stored option and sets the sprite of the object the event system has selected
		// to match the new state.
		if (userAnswers [question][answer]) {
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = toggleDeactiveSprite;
			userAnswers [question] [answer] = false;
		} else {
			UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponent<Image>().sprite = toggleActiveSprite;
			userAnswers [question] [answer] = true;
		}
	}

	public void ResumeTest() {
		requestExit.SetActive (false);
	}
}
