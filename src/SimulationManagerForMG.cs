using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Schemas;

/// <summary>
/// This class extends the SimulationManagerForEvacGame class.
/// It puts into motion all elements of the scenario, such as aircraft parts, agents, doors, and slides.
/// </summary>
public class SimulationManagerForMG : SimulationManagerForEvacGame
{
	/// <summary>
	/// Database class used to build the 3D scenario.
	/// </summary>
	public ElevgenScenarioType elevgenScenario;

	/// <summary>
	/// Array of special colliders located on external surface of wings. Used by evacuees to redirect themselves on wings in case of water evacuation.
	/// </summary>
	public RedirectCollider[] wingColliders;

	/// <summary>
	/// Bottom level transform original position. Used to compare current bottom level transform position to its original one in case fuselage parts detachment is active.
	/// </summary>
	public Vector3 originalHeadBottomPosition;

	/// <summary>
	/// Bottom level transform original position. Used to compare current bottom level transform position to its original one in case fuselage parts detachment is active.
	/// </summary>
	public Vector3 originalTailBottomPosition;

	/// <summary>
	/// True if the head is broken off.
	/// </summary>
	public bool brokenHead;

	/// <summary>
	/// True if the tail is broken off.
	/// </summary>
	public bool brokenTail;

    /// <summary>
    /// True if the user has already been warned about the raft.
    /// </summary>
    private bool raftAdviceTriggered;

    /// <summary>
    /// True if the user has already been warned about the useless life vest.
    /// </summary>
    private bool uselessLifeVestAdviceTriggered;

    /// <summary>
    /// True if the user has already been warned about the luggage.
    /// </summary>
    private bool luggageAdviceTriggered;

	/// <summary>
	/// True once the user has jumped or slid down from the wing.
	/// </summary>
	private bool jumpedFromSlide;

	/// <summary>
	/// Seconds the user has been idle outside the aircraft, in all.
	/// </summary>
	private float unsafeAreaTime;

	/// <summary>
	/// Timer used to check collisions in a time span and to reset them.
	/// </summary>
	protected float fireAndSmokeCheckTimer;

	/// <summary>
	/// Fire and smoke collision check reset time.
	/// </summary>
	protected const float maxFireAndSmokeCheckTime = 0.5f;

	/// <summary>
	/// Initializes the scenario.
	/// </summary>
	protected virtual void Start()
	{
		// Runtime events are queued from the start so nothing is lost before the scenario is
		// built.
		runtimeEventQueue = new Queue<ElevaidRuntimeEvent>();
		if (PlayerPrefs.GetString("Language", string.Empty) == "Italiano")
		{
			subtitleLanguage = MelmevelEnums.MelmevelSupportedLanguages.Italiano;
		}
		else
		{
			subtitleLanguage = MelmevelEnums.MelmevelSupportedLanguages.English;
		}
		
		// PlayerPrefs is used to determine if subtitles functionality should be active
		if (PlayerPrefs.GetInt("UseSubtitles", 0) == 1)
		{
			useSubtitles = true;
		}
		else
		{
			useSubtitles = false;
		}

		// Instantiate the ElevgenRandom prefab if not already there
		ElevgenUI elevgenUI = FindObjectOfType<ElevgenUI>();
		ElevgenEditorScenario elevgenEditor = FindObjectOfType<ElevgenEditorScenario>();
		ElevgenRandom elevgenRandom = FindObjectOfType<ElevgenRandom>();
		
		if (elevgenUI)
		{
			elevgenScenario = elevgenUI.currentElevgenScenario;

			EvacGameLogger.loggerInstance.levelName = "LevelEditor";
			EvacGameLogger.loggerInstance.levelNum = 8;
		}
		else if (elevgenEditor)
		{
			elevgenScenario = elevgenEditor.currentElevgenScenario;

			EvacGameLogger.loggerInstance.levelName = "LevelEditor";
			EvacGameLogger.loggerInstance.levelNum = 8;
		}
		else if (elevgenRandom)
		{
			elevgenScenario = elevgenRandom.currentElevgenScenario;

			EvacGameLogger.loggerInstance.levelName = "MissionGenerator";
			EvacGameLogger.loggerInstance.levelNum = 7;
		}
		else
		{
			// With no generator in the scene, one is loaded from Resources and kept across scene
			// loads so its scenario survives.
			Instantiate(Resources.Load<UnityEngine.Object>("Prefabs/ElevgenRandom"));
			elevgenRandom = FindObjectOfType<ElevgenRandom>();
			DontDestroyOnLoad(elevgenRandom.gameObject);
			elevgenScenario = elevgenRandom.currentElevgenScenario;

			EvacGameLogger.loggerInstance.levelName = "MissionGenerator";
			EvacGameLogger.loggerInstance.levelNum = 7;
		}
		
		airplane = new Airplane(elevgenScenario.ElevgenInitialData.ElevgenAircraftModel);

		// Check if the aircraft head or tail is damaged to set the "brokenHead" and "brokenTail" flags. Also configure the current bottom level position, from which all detached parts will break.
		brokenHead = false;
		brokenTail = false;
		for (int j = 0; j < elevgenScenario.ElevgenAircraftDamageSet.Length; j++)
		{
			if (elevgenScenario.ElevgenAircraftDamageSet[j].ElevgenAircraftComponent == ElevgenAircraftComponentType.Head && elevgenScenario.ElevgenAircraftDamageSet[j].ElevgenIsBroken)
			{
				brokenHead = true;
			}
			if (elevgenScenario.ElevgenAircraftDamageSet[j].ElevgenAircraftComponent == ElevgenAircraftComponentType.Tail && elevgenScenario.ElevgenAircraftDamageSet[j].ElevgenIsBroken)
			{
				brokenTail = true;
			}
		}
		
		if (brokenHead)
		{
			Transform headBottomTransform = GameObject.Find("HeadBottomLevel").GetComponent<Transform>();
			// The pre-detachment position is saved because the impact checks in Update compare
			// against it after the part has moved.
			originalHeadBottomPosition = headBottomTransform.position;
			GameObject[] headObjects = GameObject.FindGameObjectsWithTag("AttachToHead");
			foreach (GameObject hob in headObjects)
			{
				hob.GetComponent<Transform>().parent = headBottomTransform;
			}
		}
		
		if (brokenTail)
		{
			Transform tailBottomTransform = GameObject.Find("TailBottomLevel").GetComponent<Transform>();
			originalTailBottomPosition = tailBottomTransform.position;
			GameObject[] tailObjects = GameObject.FindGameObjectsWithTag("AttachToTail");
			foreach (GameObject tob in tailObjects)
			{
				tob.GetComponent<Transform>().parent = tailBottomTransform;
			}
		}

		emergencyScenario = new EmergencyScenarioType(); // Initialize EmergencyScenarioType structure

		if (elevgenUI)
		{
			// Only the UI source provides event and target lists; other sources pass empty lists.
			ElevgenUtils.PreTerrainScenarioTranslation(elevgenScenario, emergencyScenario, airplane, elevgenUI.interestingEventsList, elevgenUI.inFlightPermanentTargetsList, elevgenUI.evacuationPermanentTargetsList);
		}
		else
		{
			ElevgenUtils.PreTerrainScenarioTranslation(elevgenScenario, emergencyScenario, airplane, new List<string>(), new List<string>(), new List<string>());
		}

		// The clock stays stopped until StartSimulation runs after the terrain has loaded.
		simulationClockSpeed = 0.0f;
		initialTime = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[0].TimeStamp;
		currentTime = initialTime;
		// Impact is taken as the time of the last flight phase event, so the track must hold at
		// least one event, in time order.
		impactTime = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length - 1].TimeStamp; // impactTime is the time of the last FlightPhaseEvent

		// Indexes for event manger
		currentFlightPhaseEvent = -1;
		currentAltitudeEvent = 0;
		currentSpeedEvent = 0;
		currentPlaceEvent = 0;
		currentInterestingEventsEvent = -1;
		currentPermanentTargetEvent = -1;
		currentCameraShakeEvent = -1;

		shakeRotation = Quaternion.identity; // Reset camera rotation

		PlaceType place = emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0].Place; // Convert place from MathWorks enum type to place name written in scene
		// The first place event names the terrain scene, which is loaded on top of this scene; the
		// rest of the setup waits for it in PostTerrainLoaded.
		SceneManager.LoadScene(place.ToString(), LoadSceneMode.Additive);

		StartCoroutine(PostTerrainLoaded());

		evacuationIsOnWater = emergencyScenario.DynamicData.SettingTracks.PlaceTrack.PlaceEvent[0].Place == PlaceType.River;

		// On water, slides of exits that are not on the wings lose their colliders, so evacuation
		// goes by the wings.
		if (evacuationIsOnWater)
		{
			for (int i = 0; i < airplane.aircraftDefinitionType.FloorLevelExits.Length; i++)
			{
				if (!airplane.aircraftDefinitionType.FloorLevelExits[i].IsOnWings)
				{
					GameObject.Find(airplane.aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Slide>().slideGameObject.GetComponent<Collider>().enabled = false;
				}
			}
		}
		
		planeAndPlaceholders = GameObject.Find("PlaneAndPlaceholders").transform; // Holder of all placeholders. It's used to calculate global position of placeholders
		landedPosition = planeAndPlaceholders.position; // Original position of placeholders holder, before moving around

		// Build passengers
		passengers = new Passenger[emergencyScenario.StaticData.MandatoryData.PassengerNumber];
		passengerModelObservedFrequencies = new int[passengerModelExpectedFrequencies.Length];
		for (int passengerNum = 0; passengerNum < passengers.Length; passengerNum++)
		{
			string passengerTag;
			
			// A track with no tag becomes an ordinary passenger; only the first tag is used.
			if (emergencyScenario.DynamicData.PassengersTracks[passengerNum].Tag == null || emergencyScenario.DynamicData.PassengersTracks[passengerNum].Tag.Length == 0)
			{
				passengerTag = "Passenger";
			}
			else
			{
				passengerTag = emergencyScenario.DynamicData.PassengersTracks[passengerNum].Tag[0];
			}

			if (passengerTag.Equals("User"))
			{
				passengers[passengerNum] = GameObject.Find("MaleUser").AddComponent<UserPassenger>();
				userPassenger = (UserPassenger) passengers[passengerNum];
                // The user's head is scaled to zero so it does not block the first person camera.
                userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head").localScale = new Vector3(0f, 0f, 0f);
			}
			else
			{
				// ChoosePassengerModel reads passengerModels, so this loop must finish before
				// passengerModels is emptied below.
				passengers[passengerNum] = Instantiate(passengerModels[ChoosePassengerModel(emergencyScenario.DynamicData.PassengersTracks[passengerNum].Quality, emergencyScenario.DynamicData.PassengersTracks[passengerNum].Gender, emergencyScenario.DynamicData.PassengersTracks[passengerNum].AgeRange)], new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), Quaternion.identity).AddComponent<Passenger>(); // Random position at instantiation, since it will be set at its seat location in post terrain loaded phase
				passengers[passengerNum].name = passengerTag;
				passengers[passengerNum].transform.parent = passengerModels[0].transform.parent.parent; // place passenger inside "Scenario" holder, otherwise all passengers are put inside the same holder, triggering a bug about human animator components
			}
			passengers[passengerNum].plane = airplane;
			SeatType initialSeat = emergencyScenario.DynamicData.PassengersTracks[passengerNum].InitialSeat;
			passengers[passengerNum].AssignInitialSeat(airplane.FindSeat(initialSeat.Row, initialSeat.Column));
			// The zero local position assumes AssignInitialSeat has made the seat the parent.
			passengers[passengerNum].transform.localPosition = Vector3.zero;
			passengers[passengerNum].behaviorEventQueue = new Queue<PersonBehaviorEventType>(emergencyScenario.DynamicData.PassengersTracks[passengerNum].PersonBehaviorEvent);
			// Everyone starts belted; behaviour events are expected to unfasten belts later.
			passengers[passengerNum].hasSeatBeltFastened = true;
			passengers[passengerNum].errorType = emergencyScenario.DynamicData.PassengersTracks[passengerNum].Error;
		}
		// The templates are dropped only after every passenger has been instantiated from them;
		// later calls to ChoosePassengerModel would find no models.
		passengerModels = new GameObject[0];
		Destroy(GameObject.Find("PassengerTemplates"));
		
		List<GameObject> mcm = new List<GameObject>();
		List<GameObject> fcm = new List<GameObject>();
		for (int i = 0; i < crewModels.Length; i++)
		{
			if (crewModels[i].GetComponent<CrewPersonalizationManager>().female)
			{
				fcm.Add(crewModels[i]);
			}
			else
			{
				mcm.Add(crewModels[i]);
			}
		}
		femaleCrewModels = fcm.ToArray();
		maleCrewModels = mcm.ToArray();

		// Build crew
		crew = new CrewMember[emergencyScenario.DynamicData.CrewTracks.Length];
		for (int crewNum = 0; crewNum < crew.Length; crewNum++)
		{
			string crewTag;

			if (emergencyScenario.DynamicData.CrewTracks[crewNum].Tag == null || emergencyScenario.DynamicData.CrewTracks[crewNum].Tag.Length == 0)
			{
				crewTag = "Flight Assistant";
			}
			else
			{
				crewTag = emergencyScenario.DynamicData.CrewTracks[crewNum].Tag[0];
			}

			if (emergencyScenario.DynamicData.CrewTracks[crewNum].Gender == GenderType.Female)
			{
				// The modulo reuses female templates in turn when there are more female crew than
				// female models; an empty female list leaves nothing to index.
				crew[crewNum] = Instantiate(femaleCrewModels[crewNum % femaleCrewModels.Length], new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), Quaternion.identity).AddComponent<CrewMember>(); // Random position at instantiation, since it will be set at its seat location in post terrain loaded phase
			}
			else if (emergencyScenario.DynamicData.CrewTracks[crewNum].Gender == GenderType.Male)
			{
				crew[crewNum] = Instantiate(maleCrewModels[crewNum % maleCrewModels.Length], new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), Quaternion.identity).AddComponent<CrewMember>(); // Random position at instantiation, since it will be set at its seat location in post terrain loaded phase
			}
			else
			{
				crew[crewNum] = Instantiate(crewModels[crewNum % crewModels.Length], new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100)), Quaternion.identity).AddComponent<CrewMember>(); // Random position at instantiation, since it will be set at its seat location in post terrain loaded phase
			}

			crew[crewNum].name = crewTag;
			crew[crewNum].transform.parent = crewModels[0].transform.parent.parent; // place crew member inside "Scenario" holder, otherwise all crew members are put inside the same holder, triggering a bug about human animator components
			PositionType initialPosition = emergencyScenario.DynamicData.CrewTracks[crewNum].InitialPosition;
			PlaceholderPosition position = new PlaceholderPosition(initialPosition as PlaceholderPositionType);
			crew[crewNum].AssignInitialPosition(position);
			crew[crewNum].behaviorEventQueue = new Queue<PersonBehaviorEventType>(emergencyScenario.DynamicData.CrewTracks[crewNum].PersonBehaviorEvent);
			crew[crewNum].hasSeatBeltFastened = true;
		}
		// crewModels[0] is read inside the crew loop to find the holder, so this must come after
		// the loop.
		crewModels = new GameObject[0];
		Destroy(GameObject.Find("CrewTemplates"));

		// Configure aircraft parts
		doors = new Door[emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack.Length];
		for (int doorNum = 0; doorNum < doors.Length; doorNum++)
		{
			doors[doorNum] = GameObject.Find(emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorNum].ExitName).GetComponent<Door>();
			doors[doorNum].statusEventQueue = new Queue<DoorStatusEventType>(emergencyScenario.DynamicData.AircraftTracks.DoorStatusTrack[doorNum].DoorStatusEvent);
		}

		slides = new Slide[emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack.Length];
		for (int slideNum = 0; slideNum < slides.Length; slideNum++)
		{
			slides[slideNum] = GameObject.Find(emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[slideNum].ExitName).GetComponent<Slide>();
			slides[slideNum].statusEventQueue = new Queue<SlideStatusEventType>(emergencyScenario.DynamicData.AircraftTracks.SlideStatusTrack[slideNum].SlideStatusEvent);
		}

		// Configure water cloud instances
		if (emergencyScenario.DynamicData.AircraftTracks.WaterTrack != null)
		{
			waterSources = new WaterSource[emergencyScenario.DynamicData.AircraftTracks.WaterTrack.Length];
			for (int waterNum = 0; waterNum < waterSources.Length; waterNum++)
			{
				// Water templates are found by name from the water kind, so each kind needs a
				// matching "Water_" object in the scene.
				GameObject waterTemplateGO = GameObject.Find("Water_" + emergencyScenario.DynamicData.AircraftTracks.WaterTrack[waterNum].WaterKind.ToString());
				GameObject waterPS = Instantiate(waterTemplateGO);
				// The instance is put under the template's grandparent, not its parent.
				waterPS.transform.parent = waterTemplateGO.transform.parent.parent;
				if (waterPS)
				{
					waterSources[waterNum] = waterPS.GetComponent<WaterSource>();
					waterSources[waterNum].kind = emergencyScenario.DynamicData.AircraftTracks.WaterTrack[waterNum].WaterKind;
					waterSources[waterNum].intensity = 0.0f;
					waterSources[waterNum].waterEventQueue = new Queue<WaterEventType>(emergencyScenario.DynamicData.AircraftTracks.WaterTrack[waterNum].WaterEvent);
					waterSources[waterNum].currentWaterEvent = null;
				}
			}
		}
		else
		{
			waterSources = new WaterSource[0];
		}

		// Configure smoke cloud instances
		if (emergencyScenario.DynamicData.AircraftTracks.SmokeTrack != null)
		{
			smokeSources = new SmokeSource[emergencyScenario.DynamicData.AircraftTracks.SmokeTrack.Length];
			for (int smokeNum = 0; smokeNum < smokeSources.Length; smokeNum++)
			{
				// Smoke templates are found by name from the smoke kind and follow the same naming
				// rule.
				GameObject smokeTemplateGO = GameObject.Find("Smoke_" + emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[smokeNum].SmokeKind.ToString());
				GameObject smokePS = Instantiate(smokeTemplateGO);
				smokePS.transform.parent = smokeTemplateGO.transform.parent;
				if (smokePS)
				{
					smokeSources[smokeNum] = smokePS.GetComponent<SmokeSource>();
					smokeSources[smokeNum].density = 0.0f;
					smokeSources[smokeNum].smokeEventQueue = new Queue<SmokeEventType>(emergencyScenario.DynamicData.AircraftTracks.SmokeTrack[smokeNum].SmokeEvent);
					smokeSources[smokeNum].currentSmokeEvent = null;
				}
			}
		}
		else
		{
			smokeSources = new SmokeSource[0];
		}

		// Configure fire instances
		if (emergencyScenario.DynamicData.AircraftTracks.FireTrack != null)
		{
			fireSources = new FireSource[emergencyScenario.DynamicData.AircraftTracks.FireTrack.Length];
			// All fire instances are cloned from one template, with every fire driven only by its
			// own event queue.
			GameObject fireTemplateGO = GameObject.Find("FireSourceTemplate");
			for (int fireNum = 0; fireNum < fireSources.Length; fireNum++)
			{
				GameObject fireInstanceGO = Instantiate(fireTemplateGO);
				fireInstanceGO.transform.parent = fireTemplateGO.transform.parent;
				if (fireInstanceGO)
				{
					fireSources[fireNum] = fireInstanceGO.GetComponent<FireSource>();
					fireSources[fireNum].fireEventQueue = new Queue<FireEventType>(emergencyScenario.DynamicData.AircraftTracks.FireTrack[fireNum].FireEvent);
					fireSources[fireNum].currentFireEvent = null;
				}
			}
		}
		else
		{
			fireSources = new FireSource[0];
		}

		if (userPassenger)
		{
			evacGameUserControls = userPassenger.GetComponent<EvacGameUserControlsNew>();
		}
		
		simulationStarted = false;
		// currentLanguage builds sound folder paths and stays English here whatever the subtitle
		// language is.
		currentLanguage = "English";

		fireAndSmokeCheckTimer = 0.0f;
	}
	
	/// <summary>
	/// Waits for one second, then starts fade in animation and enables the Input Management's functionality.
	/// </summary>
	/// <returns>The coroutine enumerator.</returns>
	IEnumerator FadeIn()
	{
		// Set aspects to normal to set the LOD correctly
		QualitySettings.lodBias = 2f;
		SimulationManager.simulationManagerInstance.noAnimDistance = 10f;

		yield return new WaitForSeconds(1f);
		FadeInOut.instance.FadeIn(2f);
		
		// Enable input management functionality
		if (evacGameUserControls)
		{
			evacGameUserControls.showGUI = true;
		}
		yield return new WaitForSeconds(1f);
	}
	
	/// <summary>
	/// Waits until the terrain has been loaded, then applies aircraft damages, completes the scenario translation, builds audio sources and collider lists, starts the simulation and the fade in.
	/// </summary>
	/// <returns>The coroutine enumerator.</returns>
	protected virtual IEnumerator PostTerrainLoaded()
	{
		// Waiting one frame lets the additive scene load begin before the lookups start.
		yield return null;

		GameObject terrainAttachedObjectsGO = GameObject.Find("TerrainAttachedObjects");
		// This polls every 0.5 s until the terrain scene's marker object appears, since the damage
		// and translation steps below need the loaded terrain.
		while (!terrainAttachedObjectsGO)
		{
			yield return new WaitForSeconds(maxFireAndSmokeCheckTime);
			terrainAttachedObjectsGO = GameObject.Find("TerrainAttachedObjects");
		}
		
		PlaneAnimator.instance.Init();
		// Damage must be applied after PlaneAnimator.Init and before the post terrain translation,
		// which uses the damaged plane.
		for (int damageSetItemCount = 0; damageSetItemCount < elevgenScenario.ElevgenAircraftDamageSet.Length; damageSetItemCount++)
		{
			if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenIsBroken)
			{
				DamageManager.instance.SetDamage(elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent);
			}
		}
		ElevgenUtils.PostTerrainScenarioTranslation(elevgenScenario, emergencyScenario, airplane);
		PlaneAnimator.StartAnimation();

		// Build audio events
		audioSources = new ElevaidAudioSource[emergencyScenario.DynamicData.AudioTracks.Length];
		for (int audioNum = 0; audioNum < audioSources.Length; audioNum++)
		{
			GameObject tempAudioSourceGO = GameObject.Find(emergencyScenario.DynamicData.AudioTracks[audioNum].Source.PlaceholderName);
			// Audio tracks whose placeholder is missing leave a null entry, which Update skips.
			if (tempAudioSourceGO)
			{
				audioSources[audioNum] = tempAudioSourceGO.GetComponent<ElevaidAudioSource>();
				audioSources[audioNum].audioEventQueue = new Queue<AudioEventType>(emergencyScenario.DynamicData.AudioTracks[audioNum].AudioEvent);
			}
		}

		// Build colliders list
		GameObject safeAreasGO = GameObject.Find("SafeAreas");
		if (safeAreasGO)
		{
			Transform safeAreasTransform = safeAreasGO.GetComponent<Transform>();
			safeAreaColliders = new RedirectCollider[safeAreasTransform.childCount];
			for (int j = 0; j < safeAreasTransform.childCount; j++)
			{
				safeAreaColliders[j] = safeAreasTransform.GetChild(j).GetComponent<RedirectCollider>();
			}
		}
		
		GameObject unsafeAreasGO = GameObject.Find("UnsafeAreas");
		if (unsafeAreasGO)
		{
			Transform unsafeAreasTransform = unsafeAreasGO.GetComponent<Transform>();
			unsafeAreaColliders = new RedirectCollider[unsafeAreasTransform.childCount];
			for (int j = 0; j < unsafeAreasTransform.childCount; j++)
			{
				unsafeAreaColliders[j] = unsafeAreasTransform.GetChild(j).GetComponent<RedirectCollider>();
			}

			// Build transforms for unsafe areas
			GameObject leftWingBottomLevelGO = GameObject.Find("LeftWingBottomLevel");
			GameObject rightWingBottomLevelGO = GameObject.Find("RightWingBottomLevel");
			GameObject headBottomLevelGO = GameObject.Find("HeadBottomLevel");
			GameObject tailBottomLevelGO = GameObject.Find("TailBottomLevel");
			
			Transform[] unsafeAreasTfs = new Transform[unsafeAreasTransform.childCount];
			// Children are copied into an array first because reparenting them changes the child
			// list being walked.
			for (int j = 0; j < unsafeAreasTransform.childCount; j++)
			{
				unsafeAreasTfs[j] = unsafeAreasTransform.GetChild(j);
			}
			
			for (int j = 0; j < unsafeAreasTfs.Length; j++)
			{
				// Each named unsafe area is reparented to its part's bottom level so it moves with
				// a detached part.
				switch (unsafeAreasTfs[j].name)
				{
					case "UALeftWing":
						if (leftWingBottomLevelGO)
						{
							unsafeAreasTfs[j].parent = leftWingBottomLevelGO.GetComponent<Transform>();
						}
						break;
					case "UARightWing":
						if (rightWingBottomLevelGO)
						{
							unsafeAreasTfs[j].parent = rightWingBottomLevelGO.GetComponent<Transform>();
						}
						break;
					case "UAHead":
						if (headBottomLevelGO)
						{
							unsafeAreasTfs[j].parent = headBottomLevelGO.GetComponent<Transform>();
						}
						break;
					case "UATail":
						if (tailBottomLevelGO)
						{
							unsafeAreasTfs[j].parent = tailBottomLevelGO.GetComponent<Transform>();
						}
						break;
				}
			}
		}
		
		GameObject wingColliderGO = GameObject.Find("WingColliders");
		if (wingColliderGO)
		{
			Transform wingCollidersTransform = wingColliderGO.GetComponent<Transform>();
			wingColliders = new RedirectCollider[wingCollidersTransform.childCount];
			for (int j = 0; j < wingCollidersTransform.childCount; j++)
			{
				wingColliders[j] = wingCollidersTransform.GetChild(j).GetComponent<RedirectCollider>();
				// On water the wing colliders become solid, so evacuees can stand on the wings.
				if (evacuationIsOnWater)
				{
					wingColliders[j].GetComponent<BoxCollider>().isTrigger = false;
				}
			}
		}

		// The check keeps the simulation from being started twice if something else has already
		// started it.
		if (!simulationStarted)
		{
			StartSimulation();
		}

		StartCoroutine(FadeIn());
	}
	
	/// <summary>
	/// This method uses a chisquared test, to guarantee the same distribution of models through different simulations.
	/// </summary>
	/// <returns>The passenger model.</returns>
	/// <param name="qualityType">Quality type that passenger will use to select mesh from a subgroup of model prefabs.</param>
	/// <param name="genderType">Gender type that passenger will use to select skin texture from a subgroup of model prefabs.</param>
	/// <param name="ageRangeType">Bone structure type that passenger will use to select bone structure from a subgroup of model prefabs.</param>
	protected virtual int ChoosePassengerModel(QualityType qualityType, GenderType genderType, AgeRangeType ageRangeType)
	{
		float minDistance = float.MaxValue;
		int bestIndex = -1;
		float distance;
		// Calculate simulation population
		int simulationPopulation = 1;
		for (int i = 0; i < passengerModelObservedFrequencies.Length; i++)
		{
			simulationPopulation += passengerModelObservedFrequencies[i];
		}
		// The loop follows passengerModelExpectedFrequencies, and its index is also used for
		// passengerModels and passengerModelObservedFrequencies, so those three arrays must stay
		// the same length and in the same order.
		for (int i = 0; i < passengerModelExpectedFrequencies.Length; i++)
		{
			// Skip passenger model if there is no compatibility with given parameters
			if (qualityType != QualityType.Any)
			{
				if (qualityType == QualityType.Low && passengerModels[i].GetComponent<PassengerPersonalizationManager>().highQuality || qualityType == QualityType.High && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().highQuality)
				{
					continue;
				}
			}

			if (genderType != GenderType.Any)
			{
				if (genderType == GenderType.Male && passengerModels[i].GetComponent<PassengerPersonalizationManager>().female || genderType == GenderType.Female && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().female)
				{
					continue;
				}
			}

			if (ageRangeType != AgeRangeType.Any)
			{
				if (ageRangeType == AgeRangeType.Adult && passengerModels[i].GetComponent<PassengerPersonalizationManager>().child || ageRangeType == AgeRangeType.Child && !passengerModels[i].GetComponent<PassengerPersonalizationManager>().child)
				{
					continue;
				}
			}
			
			// Chi squared test
			distance = 0.0f;
			for (int j = 0; j < passengerModelExpectedFrequencies.Length; j++)
			{
				float observedFrequency = passengerModelObservedFrequencies[j];
				if (i == j)
				{
					observedFrequency += 1;
				}
				// Each candidate is scored as if it received this passenger: its observed count
				// gets one extra, and every model adds (observed/population - expected%)^2 /
				// expected%. For example, with expected 50 and 50, observed 2 and 1 and population
				// 4, model 0 scores ((3/4-0.5)^2 + (1/4-0.5)^2)/0.5 = 0.25 and model 1 scores
				// ((2/4-0.5)^2 + (2/4-0.5)^2)/0.5 = 0, so model 1 is chosen and the spread moves
				// back toward the expected percentages.
				distance += Mathf.Pow(observedFrequency / simulationPopulation - passengerModelExpectedFrequencies[j] / 100f, 2) / (passengerModelExpectedFrequencies[j] / 100f);
			}

			// The strict comparison keeps the lowest index when two candidates score the same.
			if (distance < minDistance)
			{
				minDistance = distance;
				bestIndex = i;
			}
		}
		
		// The pick is counted here, so each later call sees the shares including every passenger
		// placed so far.
		passengerModelObservedFrequencies[bestIndex]++;
		
		return bestIndex;
	}

	/// <summary>
	/// Updates all elements that are bound to the in-simulation time and checks personal behavior queues and other track queues for upcoming events, in order to activate them if possible. Also plays audio events, sets the level of detail around the user and warns the user about evacuation mistakes.
	/// </summary>
	protected virtual void Update()
	{
		// Check if time has been sped up and the current time of the evacuation
		if (simulationClockSpeed > 0)
		{
			// Scenario time advances by real time multiplied by the clock speed, so a speed of 0
			// freezes every track.
			currentTime = currentTime.AddSeconds(Time.deltaTime * simulationClockSpeed);

			// Check if any FlightPhase event has been triggered
			if (currentFlightPhaseEvent < emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent.Length - 1)
			{
				DateTime nextFlightPhaseEventTimeStamp = emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[currentFlightPhaseEvent + 1].TimeStamp;
				if (nextFlightPhaseEventTimeStamp.CompareTo(currentTime) <= 0)
				{
					currentFlightPhaseEvent++;
					// The impact effects below run once, at the moment the PostImpact phase is
					// reached.
					if (emergencyScenario.DynamicData.SettingTracks.FlightPhaseTrack.FlightPhaseEvent[currentFlightPhaseEvent].FlightPhase == FlightPhaseType.PostImpact)
					{
						FindObjectOfType<EmergencyLightManager>().On();

						// Rising water runs only for river places that specify a time to reach the
						// maximum level.
						if (evacuationIsOnWater && elevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevelSpecified)
						{
							WaterActivator waterActivator = GameObject.Find("WaterActivator").GetComponent<WaterActivator>();
							waterActivator.totalTime = (float) elevgenScenario.ElevgenDanger.ElevgenWaterTimeToReachMaxLevel;
							waterActivator.StartActivator();
						}

						// FireAndSmoke activation
						for (int damageSetItemCount = 0; damageSetItemCount < elevgenScenario.ElevgenAircraftDamageSet.Length; damageSetItemCount++)
						{
							if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenIsOnFire)
							{
								// Effect object names are "BigFire" or "BigSmoke" plus the
								// component name, with "Detached" added for broken parts.
								string selectedFirePSName = "BigFire" + elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent;
								string selectedSmokePSName = "BigSmoke" + elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent;
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenIsBroken)
								{
									// FireAndSmoke component detached
									selectedFirePSName += "Detached";
									selectedSmokePSName += "Detached";
								}
								GameObject.Find(selectedFirePSName).GetComponent<Fire>().SetActive(true);
								GameObject.Find(selectedSmokePSName).GetComponent<Smoke>().SetActive(true);
								
								// FireAndSmoke next to wings
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.LeftWing || elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.LeftEngine)
								{
									List<Door> doorsOnWing = airplane.GetDoorsOnWing(SideType.Left);
									foreach (Door dow in doorsOnWing)
									{
										dow.isNearFire = true;
										dow.openable = false;
									}
								}
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.RightWing || elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.RightEngine)
								{
									List<Door> doorsOnWing = airplane.GetDoorsOnWing(SideType.Right);
									foreach (Door dow in doorsOnWing)
									{
										dow.isNearFire = true;
										dow.openable = false;
									}
								}
							}
						}
						
						// Broken components detached
						for (int damageSetItemCount = 0; damageSetItemCount < elevgenScenario.ElevgenAircraftDamageSet.Length; damageSetItemCount++)
						{
							if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenIsBroken)
							{
								// Wings
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.LeftWing)
								{
									List<Door> doorsOnWing = airplane.GetDoorsOnWing(SideType.Left);
									foreach (Door dow in doorsOnWing)
									{
										dow.isNearDebris = true;
										dow.openable = false;
									}
								}
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.RightWing)
								{
									List<Door> doorsOnWing = airplane.GetDoorsOnWing(SideType.Right);
									foreach (Door dow in doorsOnWing)
									{
										dow.isNearDebris = true;
										dow.openable = false;
									}
								}
								
								// Head
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.Head)
								{
									List<String> forceOpenAndReachUnusableDoorsNames = new List<string>();
									for (int i = 0; i < airplane.aircraftDefinitionType.FloorLevelExits.Length; i++)
									{
										Vector3 doorPos = GameObject.Find(airplane.aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Transform>().position;
										// Doors and people more than 1 unit past the original head
										// break level count as lying in the detached head. The
										// saved original position is used because the bottom level
										// transform moves once the head detaches.
										if (doorPos.z > originalHeadBottomPosition.z - 1)
										{
											forceOpenAndReachUnusableDoorsNames.Add(airplane.aircraftDefinitionType.FloorLevelExits[i].Name);
											Door door = GameObject.Find(airplane.aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Door>();
											door.isNearDebris = true;
											door.openable = false;
										}
									}
									
									// Add KO event to all human behaviors
									for (int j = 0; j < passengers.Length; j++)
									{
										Vector3 personPos = passengers[j].myTransform.position;
										if (personPos.z > originalHeadBottomPosition.z - 1)
										{
											passengers[j].ForceKoAtImpact();
										}
										else
										{
											// People who stay in the plane are told which exits
											// lie in the broken section so they do not try to use
											// them.
											passengers[j].ListenUnusableExits(forceOpenAndReachUnusableDoorsNames);
										}
									}
									for (int j = 0; j < crew.Length; j++)
									{
										Vector3 personPos = crew[j].myTransform.position;
										if (personPos.z > originalHeadBottomPosition.z - 1)
										{
											crew[j].ForceKoAtImpact();
										}
										else
										{
											crew[j].ListenUnusableExits(forceOpenAndReachUnusableDoorsNames);
										}
									}
								}

								// Tail
								if (elevgenScenario.ElevgenAircraftDamageSet[damageSetItemCount].ElevgenAircraftComponent == ElevgenAircraftComponentType.Tail)
								{
									List<String> forceOpenAndReachUnusableDoorsNames = new List<string>();
									for (int i = 0; i < airplane.aircraftDefinitionType.FloorLevelExits.Length; i++)
									{
										Vector3 doorPos = GameObject.Find(airplane.aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Transform>().position;
										// Mirror of the head check: anything less than 1 unit past
										// the original tail break level is in the detached tail.
										if (doorPos.z < originalTailBottomPosition.z + 1)
										{
											forceOpenAndReachUnusableDoorsNames.Add(airplane.aircraftDefinitionType.FloorLevelExits[i].Name);
											Door door = GameObject.Find(airplane.aircraftDefinitionType.FloorLevelExits[i].Name).GetComponent<Door>();
											door.isNearDebris = true;
											door.openable = false;
										}
									}
									
									// Add KO event to all human behaviors
									for (int j = 0; j < passengers.Length; j++)
									{
										Vector3 personPos = passengers[j].myTransform.position;
										if (personPos.z < originalTailBottomPosition.z + 1)
										{
											passengers[j].ForceKoAtImpact();
										}
										else
										{
											passengers[j].ListenUnusableExits(forceOpenAndReachUnusableDoorsNames);
										}
									}
									for (int j = 0; j < crew.Length; j++)
									{
										Vector3 personPos = crew[j].myTransform.position;
										if (personPos.z < originalTailBottomPosition.z + 1)
										{
											crew[j].ForceKoAtImpact();
										}
										else
										{
											crew[j].ListenUnusableExits(forceOpenAndReachUnusableDoorsNames);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// Check if any PersonBehaviorEvent has been triggered in passenger and crew behavior queues
		for (int i = 0; i < passengers.Length; i++)
		{
			if (passengers[i] != null && passengers[i].behaviorEventQueue.Count > 0)
			{
				// Only one event per person is taken each frame, so events due at the same time
				// are spread over the next frames.
				DateTime nextBehaviorEventTimeStamp = passengers[i].behaviorEventQueue.Peek().TimeStamp;
				if (nextBehaviorEventTimeStamp.CompareTo(currentTime) <= 0)
				{
					PersonBehaviorEventType nextBehaviorEvent = passengers[i].behaviorEventQueue.Dequeue();
					passengers[i].SetTrackBehavior(nextBehaviorEvent.Behavior);
				}
			}
		}
		for (int i = 0; i < crew.Length; i++)
		{
			if (crew[i] != null && crew[i].behaviorEventQueue.Count > 0)
			{
				DateTime nextBehaviorEventTimeStamp = crew[i].behaviorEventQueue.Peek().TimeStamp;
				if (nextBehaviorEventTimeStamp.CompareTo(currentTime) <= 0)
				{
					PersonBehaviorEventType nextBehaviorEvent = crew[i].behaviorEventQueue.Dequeue();
					crew[i].SetTrackBehavior(nextBehaviorEvent.Behavior);
				}
			}
		}

		// Check if any DoorStatusEvent has been triggered in door status queues
		for (int i = 0; i < doors.Length; i++)
		{
			if (doors[i] != null && doors[i].statusEventQueue.Count > 0)
			{
				DateTime nextDoorEventTimeStamp = doors[i].statusEventQueue.Peek().TimeStamp;
				if (nextDoorEventTimeStamp.CompareTo(currentTime) <= 0)
				{
					DoorStatusEventType nextDoorEvent = doors[i].statusEventQueue.Dequeue();
					doors[i].openable = nextDoorEvent.Openable;
				}
			}
		}

		// Check if any SlideStatusEvent has been triggered in slide status queues
		for (int i = 0; i < slides.Length; i++)
		{
			if (slides[i] != null && slides[i].statusEventQueue.Count > 0)
			{
				DateTime nextSlideEventTimeStamp = slides[i].statusEventQueue.Peek().TimeStamp;
				if (nextSlideEventTimeStamp.CompareTo(currentTime) <= 0)
				{
					SlideStatusEventType nextSlideEvent = slides[i].statusEventQueue.Dequeue();
					slides[i].deployable = nextSlideEvent.Deployable;
				}
			}
		}

		// Check if any SmokeEvent or FireEvent has been triggered in smoke and fire source queues
		for (int i = 0; i < smokeSources.Length; i++)
		{
			if (smokeSources[i] != null)
			{
				if (smokeSources[i].smokeEventQueue.Count > 0)
				{
					DateTime nextSmokeEventTimeStamp = smokeSources[i].smokeEventQueue.Peek().TimeStamp;
					if (nextSmokeEventTimeStamp.CompareTo(currentTime) <= 0)
					{
						smokeSources[i].currentSmokeEvent = smokeSources[i].smokeEventQueue.Dequeue();
					}
				}
				if (smokeSources[i].currentSmokeEvent != null)
				{
					// Value is interpolated betweeen the current and next smoke event, if the latter exists
					if (smokeSources[i].smokeEventQueue.Count > 0)
					{
						// Save current and next smoke event
						SmokeEventType prevEvent = smokeSources[i].currentSmokeEvent;
						SmokeEventType nextEvent = smokeSources[i].smokeEventQueue.Peek();

						// Calculate the interpolation and assign it to the smoke component
						float interpolatedTime = (float) (currentTime.Subtract(prevEvent.TimeStamp).TotalSeconds / nextEvent.TimeStamp.Subtract(prevEvent.TimeStamp).TotalSeconds);

						// Linear interpolate all aspects
						smokeSources[i].density = Mathf.Lerp((float) prevEvent.Density, (float) nextEvent.Density, interpolatedTime);
						smokeSources[i].size = new Vector3(Mathf.Lerp((float) prevEvent.Size.X, (float) nextEvent.Size.X, interpolatedTime), Mathf.Lerp((float) prevEvent.Size.Y, (float) nextEvent.Size.Y, interpolatedTime), Mathf.Lerp((float) prevEvent.Size.Z, (float) nextEvent.Size.Z, interpolatedTime));

						// Linear interpolate position
						// Retrieve position in float values by parsing PositionType field
						Vector3 prevEventPos = new Vector3();
						CoordinatePositionType coordinatePosition = prevEvent.Position as CoordinatePositionType;
						PlaceholderPositionType placeholderPosition = prevEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							prevEventPos = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								prevEventPos = placeholderGO.transform.position;
							}
						}
						
						Vector3 nextEventPos = new Vector3();
						coordinatePosition = nextEvent.Position as CoordinatePositionType;
						placeholderPosition = nextEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							nextEventPos = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								nextEventPos = placeholderGO.transform.position;
							}
						}
						
						// A coordinate position is applied as a local position, while a
						// placeholder gives a world position that is also applied here as local,
						// so both must be in the same frame for the blend to be right.
						smokeSources[i].transform.localPosition = Vector3.Lerp(prevEventPos, nextEventPos, interpolatedTime);
					}
					// Interpolated value is current smoke event value, since there is no next event
					else
					{
						smokeSources[i].density = (float) smokeSources[i].currentSmokeEvent.Density;
						smokeSources[i].size = new Vector3((float) smokeSources[i].currentSmokeEvent.Size.X, (float) smokeSources[i].currentSmokeEvent.Size.Y, (float) smokeSources[i].currentSmokeEvent.Size.Z);
						CoordinatePositionType coordinatePosition = smokeSources[i].currentSmokeEvent.Position as CoordinatePositionType;
						PlaceholderPositionType placeholderPosition = smokeSources[i].currentSmokeEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							smokeSources[i].transform.localPosition = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								// With no next event, a placeholder position is applied in world
								// space, while a coordinate position is applied as local.
								smokeSources[i].transform.position = placeholderGO.transform.position;
							}
						}
					}
				}
			}
		}

		for (int i = 0; i < fireSources.Length; i++)
		{
			if (fireSources[i] != null)
			{
				if (fireSources[i].fireEventQueue.Count > 0)
				{
					DateTime nextFireEventTimeStamp = fireSources[i].fireEventQueue.Peek().TimeStamp;
					if (nextFireEventTimeStamp.CompareTo(currentTime) <= 0)
					{
						fireSources[i].currentFireEvent = fireSources[i].fireEventQueue.Dequeue();
					}
				}
				if (fireSources[i].currentFireEvent != null)
				{
					// Value is interpolated betweeen the current and next fire event, if the latter exists
					if (fireSources[i].fireEventQueue.Count > 0)
					{
						// Save current and next fire event
						FireEventType prevEvent = fireSources[i].currentFireEvent;
						FireEventType nextEvent = fireSources[i].fireEventQueue.Peek();

						// Calculate the interpolation and assign it to the fire component
						float interpolatedTime = (float) (currentTime.Subtract(prevEvent.TimeStamp).TotalSeconds / nextEvent.TimeStamp.Subtract(prevEvent.TimeStamp).TotalSeconds);

						// Linear interpolate size
						fireSources[i].size = new Vector3(Mathf.Lerp((float) prevEvent.Size.X, (float) nextEvent.Size.X, interpolatedTime), Mathf.Lerp((float) prevEvent.Size.Y, (float) nextEvent.Size.Y, interpolatedTime), Mathf.Lerp((float) prevEvent.Size.Z, (float) nextEvent.Size.Z, interpolatedTime));

						// Linear interpolate position
						// Retrieve position in float values by parsing PositionType field
						Vector3 prevEventPos = new Vector3();
						CoordinatePositionType coordinatePosition = prevEvent.Position as CoordinatePositionType;
						PlaceholderPositionType placeholderPosition = prevEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							prevEventPos = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								prevEventPos = placeholderGO.transform.position;
							}
						}
						
						Vector3 nextEventPos = new Vector3();
						coordinatePosition = nextEvent.Position as CoordinatePositionType;
						placeholderPosition = nextEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							nextEventPos = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								nextEventPos = placeholderGO.transform.position;
							}
						}
						
						fireSources[i].transform.localPosition = Vector3.Lerp(prevEventPos, nextEventPos, interpolatedTime);
					}
					// Interpolated value is current fire event value, since there is no next event
					else
					{
						fireSources[i].size = new Vector3((float) fireSources[i].currentFireEvent.Size.X, (float) fireSources[i].currentFireEvent.Size.Y, (float) fireSources[i].currentFireEvent.Size.Z);
						CoordinatePositionType coordinatePosition = fireSources[i].currentFireEvent.Position as CoordinatePositionType;
						PlaceholderPositionType placeholderPosition = fireSources[i].currentFireEvent.Position as PlaceholderPositionType;
						if (coordinatePosition != null)
						{
							fireSources[i].transform.localPosition = new Vector3((float) coordinatePosition.X, (float) coordinatePosition.Y, (float) coordinatePosition.Z);
						}
						else if (placeholderPosition != null)
						{
							GameObject placeholderGO = GameObject.Find(placeholderPosition.PlaceholderName);
							if (placeholderGO)
							{
								fireSources[i].transform.position = placeholderGO.transform.position;
							}
						}
					}
				}
			}
		}

		if (audioSources != null)
		{
			// Play audio events
			for (int i = 0; i < audioSources.Length; i++)
			{
				if (audioSources[i] != null && audioSources[i].audioEventQueue.Count > 0)
				{
					DateTime nextAudioTimeStamp = audioSources[i].audioEventQueue.Peek().TimeStamp;
					if (nextAudioTimeStamp.CompareTo(currentTime) <= 0)
					{
						AudioEventType nextAudioEvent = audioSources[i].audioEventQueue.Dequeue();
						// Clip names are loaded from the Resources "Sounds" folder.
						audioSources[i].audioSource.clip = Resources.Load<AudioClip>("Sounds/" + nextAudioEvent.ResourceName);
						audioSources[i].audioSource.loop = nextAudioEvent.Loop;
						audioSources[i].audioSource.volume = (float) nextAudioEvent.Volume;
						if (useSubtitles)
						{
							if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
							{
								audioSources[i].subtitle = nextAudioEvent.ItalianSubtitle;
							}
							else
							{
								audioSources[i].subtitle = nextAudioEvent.Subtitle;
							}
						}
						else
						{
							// An empty subtitle means none is shown when subtitles are off.
							audioSources[i].subtitle = string.Empty;
						}
						// newAudioEvent signals the source to play its new clip.
						audioSources[i].newAudioEvent = true;
					}
				}
			}
		}
		
		// Check user position in order to set Level of Detail and Distances correctly. The idea is that the user should exit in a different way than the one the normal people use.
		if (userPassenger)
		{
			// Detail and animation distance are raised once the user has chosen an exit or is
			// within 3 units of one, and lowered again otherwise.
			if (userPassenger.chosenExit != string.Empty || airplane.DistanceFromClosestExit(userPassenger.myTransform.position) < 3f)
			{
				QualitySettings.lodBias = 10f;
				SimulationManager.simulationManagerInstance.noAnimDistance = 50f;
			}
			else
			{
				QualitySettings.lodBias = 2f;
				SimulationManager.simulationManagerInstance.noAnimDistance = 10f;
			}
		}

		// A scenario with no user passenger has none of the user's checks below.
		if (!userPassenger)
		{
			return;
		}
		
		// Delete scrap objects when user has chosen an exit
		if (userPassenger.chosenExit != string.Empty)
		{
			if (PlaneAnimator.instance.scrapL != null)
			{
				Destroy(PlaneAnimator.instance.scrapL.gameObject);
			}
			if (PlaneAnimator.instance.scrapR != null)
			{
				Destroy(PlaneAnimator.instance.scrapR.gameObject);
			}
		}

		// Outside, as in the levels: the wing colliders before the jump are a fall, and an unsafe
		// area after it, or 40 s idle outside in all, hurts.
		if (simulationClockSpeed > 0 && userPassenger.chosenExit != string.Empty)
		{
			if (userPassenger.currentLeafBehavior.Name.Contains("Jump"))
			{
				jumpedFromSlide = true;
			}
			if (userPassenger.currentLeafBehavior.Name.Contains("Idle"))
			{
				unsafeAreaTime += Time.deltaTime;
			}
			if (!jumpedFromSlide && Array.Exists(wingColliders, c => c.userIsIn))
			{
				GameOverManager.gameOverManagerInstance.GameOver(GameOverManager.FatalErrorCause.FallFromWings);
			}
			else if (jumpedFromSlide && Array.Exists(unsafeAreaColliders, c => c.userIsIn) || unsafeAreaTime > 40)
			{
				GameOverManager.gameOverManagerInstance.GameOver(GameOverManager.FatalErrorCause.HurtInUnsafeArea);
			}
		}
        
        // Behaviors priority conflicts: Paths
        userPassenger.behaviorsToAdd.Clear();
		if (!userPassenger.isSeated && userPassenger.chosenExit == string.Empty)
		{
			Vector3 userPos = userPassenger.myTransform.position;
			// The overwing zone runs along z between 1.9 and 3.7; the exits at or below z 2.8 are
			// pair 2 and those beyond it are pair 1.
			if (userPos.z > 1.9f && userPos.z <= 3.7f)
			{
				// Step 1: Get user rotation
				float userRot = userPassenger.myTransform.rotation.eulerAngles.y;
				
				// Step 2: Check if user is near an overwing, set empty string otherwise
				List<string> closestOverwings = new List<string>();
				int wingNum;
				if (userPos.z <= 2.8)
				{
					wingNum = 2;
				}
				else
				{
					wingNum = 1;
				}
                
				// On a seat block the side follows the sign of x: positive x gives the right
				// overwing and zero or negative x gives the left one.
				if (userPassenger.IsOnSeatBlock())
				{
					if (userPos.x > 0) closestOverwings.Add("RightOverwing" + wingNum);
					else closestOverwings.Add("LeftOverwing" + wingNum);
				}
				else
				{
					// Yaw within 30 degrees of 0 or 180 means facing along the aisle, so both
					// overwings are offered. 210 to 330 offers only the left one, and 30 to 150
					// only the right one.
					if ((userRot > 330 || userRot < 30) || (userRot > 150 && userRot < 210))
					{
						closestOverwings.Add("LeftOverwing" + wingNum);
						closestOverwings.Add("RightOverwing" + wingNum);
					}
					else if (userRot >= 210 && userRot <= 330)
					{
						closestOverwings.Add("LeftOverwing" + wingNum);
					}
					else if (userRot >= 30 && userRot <= 150)
					{
						closestOverwings.Add("RightOverwing" + wingNum);
					}
				}
				
				PersonBehaviorType behaviorToAdd;
                foreach (string co in closestOverwings)
				{
					behaviorToAdd = new PersonBehaviorType();
					behaviorToAdd.Target = co;
					Door rd = GameObject.Find(behaviorToAdd.Target).GetComponent<Door>();
					// A door that cannot be opened still gets a behaviour, one that forces it
					// open, so the user always has an overwing target.
					if (rd.openable)
					{
						behaviorToAdd.Name = "ReachAndExitDoorOnWings";
					}
					else
					{
						behaviorToAdd.Name = "ReachAndForceOpenDoorOnWings";
					}
					userPassenger.behaviorsToAdd.Add(behaviorToAdd);
				}
			}
		}

        // Behaviors priority conflicts: Raft
        if (userPassenger.currentLeafBehavior != null && userPassenger.currentLeafBehavior.Name == "TrySeatingOnRaft")
        {
            // The flag stops the warning from replaying every frame; it is cleared when the
            // behaviour ends, so starting the behaviour again warns again.
            if (!raftAdviceTriggered)
            {
                raftAdviceTriggered = true;
                AudioSource advice1_as = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                advice1_as.loop = false;
                // This clip path uses a fixed English folder, while the other warnings use
                // currentLanguage.
                advice1_as.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/GP_SitAtEnd");
                advice1_as.volume = 1f;
                advice1_as.Play();
                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                {
                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Andate in fondo! Sedetevi giù!");
                    }
                    else
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Go to the end! Sit down!");
                    }
                }
                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.gameObject.transform.position, EvacGameErrorManager.NonFatalErrorCause.SitOnRaftBlocking));
            }
        }
        else
        {
            raftAdviceTriggered = false;
        }

        // Behaviors priority conflicts: Useless Life Vests
        if (userPassenger.currentLeafBehavior != null && userPassenger.currentLeafBehavior.Name.Contains("TryTakingLifeVest"))
		{
			// Same one-shot rule as the raft warning: it plays once each time the life vest
			// behaviour starts.
			if (!uselessLifeVestAdviceTriggered)
			{
				uselessLifeVestAdviceTriggered = true;
				AudioSource advice2_as = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
				advice2_as.loop = false;
				advice2_as.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
				advice2_as.volume = 1f;
				advice2_as.Play();
				if (useSubtitles && SubtitleManager.subtitleManagerInstance)
				{
					if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
					{
						SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
					}
					else
					{
						SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't waste time with the life vest! We are not on water!");
					}
				}
				EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.gameObject.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
			}
		}
		else
		{
			uselessLifeVestAdviceTriggered = false;
		}
		
		// Behaviors priority conflicts: Luggage
		if (userPassenger.hasLuggage && !luggageAdviceTriggered)
		{
			luggageAdviceTriggered = true;
			AudioSource advice3_as = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
			advice3_as.loop = false;
			advice3_as.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
			advice3_as.volume = 1f;
			advice3_as.Play();
			if (useSubtitles && SubtitleManager.subtitleManagerInstance)
			{
				if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
				{
					SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
				}
				else
				{
					SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
				}
			}
			EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.gameObject.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
		}
		
		// The clip is only set not to loop when the luggage is dropped; playback is not stopped
		// here.
		if (luggageAdviceTriggered && !userPassenger.hasLuggage)
		{
			AudioSource advice3_as = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
			advice3_as.loop = false;
		}
	}
	
	/// <summary>
	/// Checks for success in order to change scene.
	/// </summary>
	protected virtual void LateUpdate()
	{
		// Check if user has completed this task
		if (simulationClockSpeed > 0 && userPassenger && userPassenger.scenarioCompleted)
		{
			simulationClockSpeed = 0.0f;
			GameOverManager.gameOverManagerInstance.GameOver(GameOverManager.FatalErrorCause.Success);
		}

		// Check if fire and smoke collisions need to be re-checked
		if (fireAndSmokeCheckTimer > maxFireAndSmokeCheckTime)
		{
			for (int pNum = 0; pNum < passengers.Length; pNum++)
			{
				passengers[pNum].insideFlames = false;
				passengers[pNum].insideSmoke = false;
			}

			for (int cNum = 0; cNum < crew.Length; cNum++)
			{
				crew[cNum].insideFlames = false;
				crew[cNum].insideSmoke = false;
			}
			
			// Collision check with all smoke and fire sources
			for (int i = 0; i < fireSources.Length; i++)
			{
				// OverlapBox takes half extents, so size is the full box size of the source.
				Collider[] hitObjects = Physics.OverlapBox(fireSources[i].transform.position, fireSources[i].size / 2);
				for (int j = 0; j < hitObjects.Length; j++)
				{
					Person p = hitObjects[j].GetComponent<Person>();
					if (p)
					{
						p.insideFlames = true;
					}

					Door d = hitObjects[j].GetComponent<Door>();
					if (d)
					{
						// A door touched by fire is marked unopenable; nothing here sets it back,
						// although a later door status event can.
						d.openable = false;
						d.isNearFire = true;
					}
				}
			}
			for (int i = 0; i < smokeSources.Length; i++)
			{
				Collider[] hitObjects = Physics.OverlapBox(smokeSources[i].transform.position, smokeSources[i].size / 2);
				for (int j = 0; j < hitObjects.Length; j++)
				{
					Person p = hitObjects[j].GetComponent<Person>();
					if (p)
					{
						p.insideSmoke = true;
					}
				}
			}

			fireAndSmokeCheckTimer = 0.0f;
		}
		else
		{
			fireAndSmokeCheckTimer += Time.deltaTime;
		}
	}
}
