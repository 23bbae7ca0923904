using UnityEngine;

/// <summary>
/// The scenario the level editor hands on to the mission, kept across scene loads: a retry plays
/// it again and the editor takes it back to edit; the menu removes a leftover one.
/// </summary>
public class ElevgenEditorScenario : MonoBehaviour {

	public ElevgenScenarioType currentElevgenScenario;

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
}
