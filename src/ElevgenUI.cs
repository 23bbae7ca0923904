using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level editor's scenario, kept across scene loads so the aircraft scene can play it, with the
/// events and targets picked in the editor. It starts from a random scenario.
/// </summary>
public class ElevgenUI : MonoBehaviour {

	public ElevgenScenarioType currentElevgenScenario;
	public List<string> interestingEventsList = new List<string> ();
	public List<string> inFlightPermanentTargetsList = new List<string> ();
	public List<string> evacuationPermanentTargetsList = new List<string> ();

	void Awake () {
		currentElevgenScenario = ElevgenRandom.NewScenario ();
		DontDestroyOnLoad (gameObject);
	}
}
