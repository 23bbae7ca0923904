using UnityEngine;

/// <summary>
/// The scenario that the level editor keeps across scene loads; the menu removes a leftover one.
/// </summary>
public class ElevgenEditorScenario : MonoBehaviour {

	public ElevgenScenarioType currentElevgenScenario;

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}
}
