using UnityEngine;
using System.Collections;

/// <summary>
/// Logs a level run. It lives on the GameObject "Logger", which is kept across the load back to
/// the menu so the menu can reopen the level list where the player left it.
/// </summary>
public class EvacGameLogger : MonoBehaviour {

	public static EvacGameLogger loggerInstance;

	public bool isCompleted;
	public int levelNum;

	void Awake () {
		loggerInstance = this;
		DontDestroyOnLoad (gameObject);
	}
}
