using System;
using System.Collections.Generic;
using UnityEngine;
using MelmevelEnums;
using Schemas;

/// <summary>
/// The scenario's clock and data, and the settings every scene's simulation shares; the one in the
/// scene is simulationManagerInstance.
/// </summary>
public class SimulationManager : MonoBehaviour {

	public static SimulationManager simulationManagerInstance;

	/// <summary>
	/// People farther than this from the user are moved without animation.
	/// </summary>
	public float noAnimDistance;

	/// <summary>
	/// Scenario seconds per real second; 0 stops the scenario.
	/// </summary>
	public float simulationClockSpeed = 1f;

	public bool useSubtitles;
	public MelmevelSupportedLanguages subtitleLanguage;

	/// <summary>
	/// Milder effects: less shaking, no hurt looks, no gore.
	/// </summary>
	public bool isNonFearful;

	public bool evacuationIsOnWater;

	protected EmergencyScenarioType emergencyScenario;
	public DateTime initialTime;
	public DateTime currentTime;
	/// <summary>
	/// The flight-phase event the scenario is in; -1 before the first.
	/// </summary>
	protected int currentFlightPhaseEvent;
	protected Queue<ElevaidRuntimeEvent> runtimeEventQueue;

	protected virtual void Awake () {
		simulationManagerInstance = this;
		subtitleLanguage = PlayerPrefs.GetString ("Language", string.Empty) == "Italiano" ? MelmevelSupportedLanguages.Italiano : MelmevelSupportedLanguages.English;
		useSubtitles = PlayerPrefs.GetInt ("UseSubtitles", 0) == 1;
	}

	protected virtual void Start () {
	}

	protected virtual void Update () {
	}

	public FlightPhaseType GetCurrentFlightPhase () {
		return emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent [Math.Max (currentFlightPhaseEvent, 0)].FlightPhase;
	}

	/// <summary>
	/// Records, at the scenario's time, that a status of an object has started (active) or ended.
	/// </summary>
	public void EnqueueRuntimeEvent (GameObject source, string eventName, string extra, bool active) {
		if (runtimeEventQueue != null) {
			runtimeEventQueue.Enqueue (new ElevaidRuntimeEvent (currentTime, source, eventName, extra, active));
		}
	}
}
