using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Logs a level run. It lives on the GameObject "Logger", which is kept across the load back to
/// the menu so the menu can reopen the level list where the player left it, and across the load
/// of the debriefing, which reads the errors and the time score.
/// </summary>
public class EvacGameLogger : MonoBehaviour {

	public static EvacGameLogger loggerInstance;

	public bool isCompleted;
	public int levelNum;
	public string levelName;
	/// <summary>Game time since the level loaded until the log is saved; a pause does not count.</summary>
	public float playSeconds;
	/// <summary>Fatal errors of the run, counted by EvacGameErrorManager.FatalErrorCause.</summary>
	public int[] fatalErrors = new int[Enum.GetNames (typeof (EvacGameErrorManager.FatalErrorCause)).Length];
	/// <summary>Non-fatal errors of the run, counted by EvacGameErrorManager.NonFatalErrorCause.</summary>
	public int[] nonFatalErrors = new int[Enum.GetNames (typeof (EvacGameErrorManager.NonFatalErrorCause)).Length];
	/// <summary>The medal the run earned, "None" while none is given.</summary>
	public string currentBadge = "None";

	static readonly string[] badges = { "Gold", "Silver", "Bronze" };
	/// <summary>
	/// The most time score, in seconds, that earns Gold, Silver and Bronze, by levelNum; the
	/// tutorial, the random mission and the editor's levels give no medal.
	/// </summary>
	static readonly int[][] badgeTimes = {
		new int[0],
		new[] { 150, 180, 240 },
		new[] { 150, 180, 240 },
		new[] { 150, 180, 240 },
		new[] { 150, 180, 240 },
		new[] { 120, 150, 210 },
		new[] { 120, 150, 210 },
		new int[0],
		new int[0]
	};

	bool saved;
	List<EvacGameLogEvent> logEvents = new List<EvacGameLogEvent> ();

	/// <summary>Rated time in seconds: play time plus 15 s for each fatal and 5 s for each non-fatal error.</summary>
	public int timeScore {
		get {
			int score = (int)playSeconds;
			foreach (int count in fatalErrors) {
				score += count * 15;
			}
			foreach (int count in nonFatalErrors) {
				score += count * 5;
			}
			return score;
		}
	}

	void Awake () {
		loggerInstance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Update () {
		if (!saved) {
			playSeconds += Time.deltaTime;
		}
	}

	/// <summary>Keeps the event; a fatal or non-fatal error is also counted by its cause.</summary>
	public void AddLogEvent (EvacGameLogEvent logEvent) {
		logEvents.Add (logEvent);
		if (logEvent is EvacGameFatalErrorLogEvent) {
			fatalErrors[(int)((EvacGameFatalErrorLogEvent)logEvent).cause]++;
		} else if (logEvent is EvacGameNonFatalErrorLogEventType) {
			nonFatalErrors[(int)((EvacGameNonFatalErrorLogEventType)logEvent).cause]++;
		}
	}

	/// <summary>
	/// Marks the run completed or not, stops the play time and keeps the run's record: level,
	/// completion, play time and the logged events, one a line. A completed run earns its medal
	/// and becomes the level's best result, which the menu shows on the level's card and which
	/// unlocks the next level, when the level has none yet or this time score is lower.
	/// </summary>
	public void SaveLog (bool completed) {
		isCompleted = completed;
		saved = true;
		if (completed) {
			int badge = Array.FindIndex (badgeTimes [levelNum], limit => timeScore <= limit);
			currentBadge = badge < 0 ? "None" : badges [badge];
			string level = "LV" + levelNum;
			if (PlayerPrefs.GetString (level + "BestScoreWings", string.Empty) == string.Empty || timeScore < PlayerPrefs.GetInt (level + "BestTimeScore", 0)) {
				PlayerPrefs.SetString (level + "BestScoreWings", currentBadge);
				PlayerPrefs.SetInt (level + "BestTimeScore", timeScore);
				PlayerPrefs.Save ();
			}
		}
		JSONObject record = new JSONObject (JSONObject.Type.OBJECT);
		record.AddField ("level", levelName);
		record.AddField ("levelNum", levelNum);
		record.AddField ("completed", completed ? 1 : 0);
		record.AddField ("playSeconds", (int)playSeconds);
		record.AddField ("actions", string.Join ("\n", logEvents));
		DBManager.saveData ("EvacGameLog", record);
	}

	/// <summary>
	/// Reports to the platform's game service the level's achievement and the time score on the
	/// level's leaderboard.
	/// </summary>
	public void UnlockAchievementAndSendTimeScore () {
		Social.ReportProgress ("LV" + levelNum + "Completed", 100.0, null);
		Social.ReportScore (timeScore, "LV" + levelNum + "TimeScore", null);
	}
}
