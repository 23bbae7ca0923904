using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Logs a level run. It lives on the GameObject "Logger", which is kept across the load back to
/// the menu so the menu can reopen the level list where the player left it.
/// </summary>
public class EvacGameLogger : MonoBehaviour {

	public static EvacGameLogger loggerInstance;

	public bool isCompleted;
	public int levelNum;
	public string levelName;
	/// <summary>Game time since the level loaded; a pause does not count.</summary>
	public float playSeconds;

	List<EvacGameActionLogEvent> logEvents = new List<EvacGameActionLogEvent> ();

	void Awake () {
		loggerInstance = this;
		DontDestroyOnLoad (gameObject);
	}

	void Update () {
		playSeconds += Time.deltaTime;
	}

	public void AddLogEvent (EvacGameActionLogEvent logEvent) {
		logEvents.Add (logEvent);
	}

	/// <summary>
	/// Marks the run completed or not and keeps its record: level, completion, play time and the
	/// logged actions, one a line.
	/// </summary>
	public void SaveLog (bool completed) {
		isCompleted = completed;
		JSONObject record = new JSONObject (JSONObject.Type.OBJECT);
		record.AddField ("level", levelName);
		record.AddField ("levelNum", levelNum);
		record.AddField ("completed", completed ? 1 : 0);
		record.AddField ("playSeconds", (int)playSeconds);
		record.AddField ("actions", string.Join ("\n", logEvents));
		DBManager.saveData ("EvacGameLog", record);
	}
}
