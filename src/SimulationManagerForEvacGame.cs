using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Schemas;

/// <summary>
/// The simulation of a level: the people, sources and colliders of its scene, and its scenario,
/// read from the Resources file "Scenarios/" + the level script's class name. The clock runs at
/// simulationClockSpeed, the flight phase follows its events and each person gets their behaviour
/// events when due. The level ends when the user reaches a safe area.
/// </summary>
public class SimulationManagerForEvacGame : SimulationManager {

	protected Passenger[] passengers;
	protected CrewMember[] crew;
	protected UserPassenger userPassenger;
	protected DateTime impactTime;
	protected EvacGameUserControlsNew evacGameUserControls;
	protected EvacGameErrorManager gameOverManager;
	/// <summary>
	/// The folder of the spoken clips: English or Italiano.
	/// </summary>
	protected string currentLanguage;
	protected Airplane airplane;
	protected Door[] doors;
	protected Slide[] slides;
	protected WaterSource[] waterSources;
	protected SmokeSource[] smokeSources;
	protected FireSource[] fireSources;
	protected ElevaidAudioSource[] audioSources;
	protected RedirectCollider[] safeAreaColliders;
	protected RedirectCollider[] unsafeAreaColliders;
	protected bool masksTriggered;
	/// <summary>
	/// The lids of the oxygen-mask compartments.
	/// </summary>
	protected List<Transform> omDoors;
	protected List<OxygenMask> oxygenMaskList;

	// The generator's scenario indices, models and placement (SimulationManagerForMG).
	protected int currentAltitudeEvent, currentSpeedEvent, currentPlaceEvent, currentInterestingEventsEvent, currentPermanentTargetEvent, currentCameraShakeEvent;
	protected Quaternion shakeRotation;
	protected Transform planeAndPlaceholders;
	protected Vector3 landedPosition;
	public GameObject[] passengerModels;
	/// <summary>
	/// The share of each passenger model, in percent, in the order of passengerModels.
	/// </summary>
	public int[] passengerModelExpectedFrequencies;
	protected int[] passengerModelObservedFrequencies;
	public GameObject[] crewModels;
	protected GameObject[] femaleCrewModels, maleCrewModels;
	protected bool simulationStarted;

	protected override void Start () {
		base.Start ();
		passengers = FindObjectsOfType<Passenger> ();
		crew = FindObjectsOfType<CrewMember> ();
		userPassenger = FindObjectOfType<UserPassenger> ();
		evacGameUserControls = userPassenger.GetComponent<EvacGameUserControlsNew> ();
		gameOverManager = EvacGameErrorManager.errorManagerInstance;
		currentLanguage = subtitleLanguage.ToString ();
		smokeSources = FindObjectsOfType<SmokeSource> ();
		fireSources = FindObjectsOfType<FireSource> ();
		oxygenMaskList = new List<OxygenMask> (FindObjectsOfType<OxygenMask> ());
		omDoors = new List<Transform> ();
		foreach (OxygenMask mask in oxygenMaskList) {
			if (mask.door && !omDoors.Contains (mask.door)) {
				omDoors.Add (mask.door);
			}
		}
		// The unsafe areas outside are the children of "UnsafeAreas", if the scene has them.
		List<RedirectCollider> unsafeAreas = new List<RedirectCollider> ();
		GameObject unsafeAreasParent = GameObject.Find ("UnsafeAreas");
		if (unsafeAreasParent) {
			foreach (Transform child in unsafeAreasParent.transform) {
				unsafeAreas.Add (child.GetComponent<RedirectCollider> ());
			}
		}
		unsafeAreaColliders = unsafeAreas.ToArray ();

		TextAsset data = Resources.Load<TextAsset> ("Scenarios/" + GetType ().Name);
		emergencyScenario = (EmergencyScenarioType)new XmlSerializer (typeof (EmergencyScenarioType)).Deserialize (new StringReader (data.text));
		FlightPhaseEventType[] phases = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent;
		initialTime = phases [0].TimeStamp;
		currentTime = initialTime;
		currentFlightPhaseEvent = 0;
		// A person's track is the one whose first tag is the person's name.
		foreach (PassengerTrackType track in emergencyScenario.DynamicData.PassengersTracks ?? new PassengerTrackType[0]) {
			GiveEvents (Array.Find (passengers, p => p.name == track.Tag [0]), track.PersonBehaviorEvent);
		}
		foreach (CrewTrackType track in emergencyScenario.DynamicData.CrewTracks ?? new CrewTrackType[0]) {
			GiveEvents (Array.Find (crew, c => c.name == track.Tag [0]), track.PersonBehaviorEvent);
		}
		// The scene's seats; only the generator's levels read the model's layout.
		airplane = new Airplane (ElevgenAircraftModelType.A320);
		// The slide of each exit with a track can deploy as the track's events allow.
		SlideStatusTrackType[] slideTracks = emergencyScenario.DynamicData.AircraftTracks?.SlideStatusTrack ?? new SlideStatusTrackType[0];
		slides = Array.ConvertAll (slideTracks, track => GameObject.Find (track.ExitName).GetComponent<Slide> ());
		for (int i = 0; i < slides.Length; i++) {
			slides [i].statusEventQueue = new Queue<SlideStatusEventType> (slideTracks [i].SlideStatusEvent);
		}
		// The nth fire and smoke tracks drive the scene's nth fire and smoke sources.
		FireTrackType[] fireTracks = emergencyScenario.DynamicData.AircraftTracks?.FireTrack ?? new FireTrackType[0];
		for (int i = 0; i < fireTracks.Length; i++) {
			fireSources [i].fireEventQueue = new Queue<FireEventType> (fireTracks [i].FireEvent);
		}
		SmokeTrackType[] smokeTracks = emergencyScenario.DynamicData.AircraftTracks?.SmokeTrack ?? new SmokeTrackType[0];
		for (int i = 0; i < smokeTracks.Length; i++) {
			smokeSources [i].smokeEventQueue = new Queue<SmokeEventType> (smokeTracks [i].SmokeEvent);
		}
	}

	void GiveEvents (Person person, PersonBehaviorEventType[] events) {
		if (person && events != null) {
			person.behaviorEventQueue = new Queue<PersonBehaviorEventType> (events);
		}
	}

	protected override void Update () {
		base.Update ();
		currentTime = currentTime.AddSeconds (Time.deltaTime * simulationClockSpeed);
		// The phase follows the clock both ways, as a rewind can take it back before an event.
		FlightPhaseEventType[] phases = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent;
		while (currentFlightPhaseEvent < phases.Length - 1 && phases [currentFlightPhaseEvent + 1].TimeStamp <= currentTime) {
			currentFlightPhaseEvent++;
		}
		while (currentFlightPhaseEvent > 0 && phases [currentFlightPhaseEvent].TimeStamp > currentTime) {
			currentFlightPhaseEvent--;
		}
		foreach (Passenger passenger in passengers) {
			HandDueEvent (passenger);
		}
		foreach (CrewMember member in crew) {
			HandDueEvent (member);
		}
		foreach (Slide slide in slides) {
			if (slide.statusEventQueue.Count > 0 && slide.statusEventQueue.Peek ().TimeStamp <= currentTime) {
				slide.deployable = slide.statusEventQueue.Dequeue ().Deployable;
			}
		}
		foreach (FireSource source in fireSources) {
			source.currentFireEvent = SourceEventType.Follow (source.fireEventQueue, source.currentFireEvent, currentTime, source.transform, ref source.size);
		}
		foreach (SmokeSource source in smokeSources) {
			source.currentSmokeEvent = SourceEventType.Follow (source.smokeEventQueue, source.currentSmokeEvent, currentTime, source.transform, ref source.size);
		}
	}

	void HandDueEvent (Person person) {
		if (person.behaviorEventQueue.Count > 0 && person.behaviorEventQueue.Peek ().TimeStamp <= currentTime) {
			person.SetTrackBehavior (person.behaviorEventQueue.Dequeue ().Behavior);
		}
	}

	/// <summary>
	/// Ends the level once the user has reached a safe area: the clock stops, the run is saved as
	/// completed and the debriefing loads after the fade.
	/// </summary>
	protected virtual void LateUpdate () {
		if (simulationClockSpeed > 0 && userPassenger.scenarioCompleted) {
			simulationClockSpeed = 0f;
			EvacGameLogger.loggerInstance.SaveLog (true);
			StartCoroutine (FadeOutAndLoadDebriefing ());
		}
	}

	IEnumerator FadeOutAndLoadDebriefing () {
		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);
		SceneManager.LoadScene ("EG_Debriefing_Mobile");
	}

	/// <summary>
	/// Called by the error manager after a fatal error, before it gives control back: the user
	/// stops what they were doing. The clock stays where it is; a level script sets the time and
	/// place it restarts from.
	/// </summary>
	public virtual void BackInTime (EvacGameErrorManager.FatalErrorCause gameOverCause) {
		userPassenger.SetTrackBehavior (new PersonBehaviorType { Name = "Idle" });
	}

	/// <summary>
	/// Drops the oxygen masks.
	/// </summary>
	protected void TriggerMasks () {
		masksTriggered = true;
		foreach (OxygenMask mask in oxygenMaskList) {
			mask.Drop ();
		}
	}

	/// <summary>
	/// Starts the scenario's clock.
	/// </summary>
	protected void StartSimulation () {
		simulationClockSpeed = 1f;
		simulationStarted = true;
	}
}
