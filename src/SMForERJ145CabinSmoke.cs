/*
 * Runs one cabin-smoke evacuation level on a simulated clock. Start finds the scene objects the
 * level needs and starts a fade-in coroutine. Each frame, Update raises a cap on the clock as the
 * user makes progress, then runs phases by seconds elapsed since initialTime: controls at 5, masks
 * at 25, mask and seat-belt checks, and post-impact checks after 75, first inside the cabin and
 * then outside once an exit is chosen. Failures go to gameOverManager.GameOver, and BackInTime
 * takes the failure cause and moves the user or the clock to a retry point. One-shot flags make
 * setup steps run once, and stoppedTime is shared by the seat and aisle checks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Level manager built on the shared evacuation-game manager, adding this level's timeline, smoke
/// handling and retry points.
/// </summary>
public class SMForERJ145CabinSmoke : SimulationManagerForEvacGame {
	/// <summary>
	/// Latest value currentTime may reach; Update clamps currentTime to it, and the cap only ever
	/// moves later.
	/// </summary>
	private DateTime currentMaxTime;
	/// <summary>
	/// Crew member named exactly "Flight Assistant 1L"; plays the front-smoke warning.
	/// </summary>
	private CrewMember flightAssistant;
	/// <summary>
	/// Last passenger whose name contains "nearby"; scolds the user for taking a life vest.
	/// </summary>
	private Passenger nearbyPassenger;

	/// <summary>
	/// Volume near the front; while the user is inside it, the flight assistant's warning is
	/// played.
	/// </summary>
	private RedirectCollider myHeadCollider;
	/// <summary>
	/// True while the warning is active, so the clip starts once per entry and is cleared once on
	/// leaving.
	/// </summary>
	private bool headTriggered;
	
	/// <summary>
	/// Guards the one-time post-impact lighting, LOD and camera changes.
	/// </summary>
	private bool afterImpactSettingsTriggered;
	
	/// <summary>
	/// Set when the user's behaviour name contains "Jump" and never cleared here; it chooses which
	/// outside colliders are fatal and which respawn point BackInTime uses.
	/// </summary>
	private bool jumpedFromWing;
	/// <summary>
	/// Wing areas, set in the inspector, that are fatal to stand in before jumping.
	/// </summary>
	public RedirectCollider[] wingColliders;
	
	/// <summary>
	/// Set the first time the user is on the wing-door aisle; enables the wing-door timing checks.
	/// </summary>
	private bool userAtWingDoorsTriggered;
	
	/// <summary>
	/// Holds up to 12 Smoke components found in Start; a slot stays null when its object is
	/// missing.
	/// </summary>
	private Smoke[] cabinSmoke;
	/// <summary>
	/// Seconds the user has stood upright inside smoke; above 8 the level fails.
	/// </summary>
	private float smokeTimer;
	/// <summary>
	/// smokeSources[0] collider, fetched on the first aisle frame and then reused.
	/// </summary>
	private Collider smokeCollider1;
	/// <summary>
	/// smokeSources[1] collider, fetched the same way.
	/// </summary>
	private Collider smokeCollider2;	
	
	/// <summary>
	/// True after the luggage warning; a new warning can follow only after a luggage failure clears
	/// it.
	/// </summary>
	private bool luggageAdviceTriggered;
	
	/// <summary>
	/// Guards the one-time cleanup run after the user chooses an exit.
	/// </summary>
	private bool postExitEventsTriggered;

	/// <summary>
	/// Seconds carrying luggage after the warning; above 5 the level fails.
	/// </summary>
	private float luggageTimer;
	
	/// <summary>
	/// Seconds spent inside the wing-door colliders; above 10 the level fails.
	/// </summary>
	private float goingTowardsBackTimer;
	
	/// <summary>
	/// Seconds without progress; on the seat the warning comes at 15 and failure at 25, on the
	/// aisle at 10 and 20.
	/// </summary>
	private float stoppedTime;
	/// <summary>
	/// Keeps the "don't stop" audio to one play until stoppedTime is reset.
	/// </summary>
	private bool noStopAdviceTriggered;
	
	/// <summary>
	/// Seconds idle outside the aircraft; above 40 the level fails.
	/// </summary>
	private float unsafeAreaTime;
	
	/// <summary>
	/// Set once the controls GUI has been shown, 5 seconds in.
	/// </summary>
	private bool initialAdviceTriggered;
	
	/// <summary>
	/// Disabled in Start and enabled when the user first reaches the wing doors.
	/// </summary>
	private RedirectCollider preWingDoorCollider;
	/// <summary>
	/// Second wing-door volume, checked together with the first.
	/// </summary>
	private RedirectCollider postWingDoorCollider;
	
	/// <summary>
	/// Activation volume, fetched in Start.
	/// </summary>
	private CallToHeadCollider myPassengerActivation1Collider;
	/// <summary>
	/// When the user has triggered it, Update moves the clock cap to 1:24.
	/// </summary>
	private CallToHeadCollider myPassengerActivation2Collider;
	
	/// <summary>
	/// After exit, children of these parents farther than 4 units from the user, and without an
	/// Aisle, are destroyed.
	/// </summary>
	public Transform[] insideAudioSourcesParents;
	
	protected override void Awake () {
		base.Awake ();
	}
	// Use this for initialization
	protected override void Start () {
		// Runs the shared setup before the level-specific lookups below.
		base.Start ();
		
		// Identifies this level in the event log.
		EvacGameLogger.loggerInstance.levelName = "CabinFumes";
		EvacGameLogger.loggerInstance.levelNum = 6;

		/************************
		 * 
		 * 
		 * INITIALIZING PASSENGERS BEHAVIOR
		 * 
		 * 
		 *************************************/
		foreach(Passenger p in passengers) {
			// Substring match, so if several passengers match, the last one in the list is kept.
			if(p.name.Contains("nearby")) {
				nearbyPassenger = p;
				// A 3D source: full volume within 2 units, fading out by 15 units, with a
				// 90-degree spread.
				AudioSource nearbyAudioSource = (nearbyPassenger.gameObject.AddComponent<AudioSource>());
				nearbyAudioSource.spatialBlend = 1;
				nearbyAudioSource.maxDistance = 15;
				nearbyAudioSource.spread = 90;
				nearbyAudioSource.minDistance = 2;
				
				nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
			}
		}
		
		foreach(CrewMember c in crew) {
			// Exact name comparison; no other crew member can take this role.
			if(c.name == "Flight Assistant 1L")
				flightAssistant = c;
		}
		/************************
		 * 
		 * 
		 * RESTORING INITIAL TIMES
		 * 
		 * 
		 *************************************/
		myHeadCollider = GameObject.Find ("AwayFromHeadCollider").GetComponent<RedirectCollider>();
		// GameObject.Find only returns active objects, so these must be active when Start runs.
		myPassengerActivation1Collider = GameObject.Find ("PassengerActivation1Collider").GetComponent<CallToHeadCollider>();
		myPassengerActivation2Collider = GameObject.Find ("PassengerActivation2Collider").GetComponent<CallToHeadCollider>();
		preWingDoorCollider = GameObject.Find ("PreWingDoorCollider").GetComponent<RedirectCollider>();
		postWingDoorCollider = GameObject.Find ("PostWingDoorCollider").GetComponent<RedirectCollider>();
		
		// Hidden until Update sees the user on the wing-door aisle.
		preWingDoorCollider.gameObject.SetActive(false);
		
		// Restoring Timers
		stoppedTime = 0;
		// The timers are set to zero here so every timed check starts fresh.
		goingTowardsBackTimer = 0;
		unsafeAreaTime = 0;
		
		// Current Time
		currentMaxTime = new DateTime(2015, 01, 01, 15, 0, 54);
		
		// Button to express "What to do?"
		initialAdviceTriggered = false;
		
		// Setting the light/render options after the crash.
		afterImpactSettingsTriggered = false;
		
		// Post exit Events
		postExitEventsTriggered = false;
		
		userAtWingDoorsTriggered = false;
		
		jumpedFromWing = false;
		
		// Twelve slots, filled from objects named CabinSmoke1 to CabinSmoke12.
		cabinSmoke = new Smoke[12];
		
		// Names are 1-based and slots 0-based, so "CabinSmoke3" goes into slot 2.
		for(int i = 1; i <= cabinSmoke.Length; i++) {
			if(GameObject.Find("CabinSmoke"+i)) {
				cabinSmoke[i-1] = GameObject.Find("CabinSmoke"+i).GetComponent<Smoke>();
			}
		}
		
		// The coroutine runs alongside Update from here on.
		StartCoroutine(FadeIn());
	}
	
	/// <summary>
	/// Keeps LOD bias at 0 while the screen is dark, waits 1.5 s, starts a 3 s fade, and 0.5 s
	/// later sets LOD bias to 0.8 and animation distance to 4.
	/// </summary>
	IEnumerator FadeIn() {	
		QualitySettings.lodBias = 0;
	
		yield return new WaitForSeconds(1.5f);
		FadeInOut.instance.FadeIn(3f);
		yield return new WaitForSeconds(0.5f);
	
		QualitySettings.lodBias = 0.8f;
		SimulationManager.simulationManagerInstance.noAnimDistance = 4f;
	}
	
	/// <summary>
	/// Handle here the triggered vars;
	/// </summary>
	// Update is called once per frame
	protected override void Update () {
		// Shared per-frame work runs before this level's checks.
		base.Update ();
		
		// Common to every (almost)
		
		// TimeChecks
		float userYRotation = this.userPassenger.myTransform.rotation.eulerAngles.y;
		
		if(userYRotation < 0) {
			userYRotation = userYRotation + 360 ;
		}
		
		// Travel the clock faster if user interacted.
		if(userPassenger.chosenExit != String.Empty) {
			// Choosing an exit raises the cap to 30:00, leaving the clock effectively unlimited.
			if(currentMaxTime.Subtract(new DateTime(2015, 01, 01, 15, 30, 00)).TotalSeconds < 0 ) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 01, 01, 15, 30, 00);
			}
		} else if(myPassengerActivation2Collider.wasTriggeredByUser) {
			if(currentMaxTime.Subtract(new DateTime(2015, 01, 01, 15, 1, 24)).TotalSeconds < 0 ) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 01, 01, 15, 1, 24);// 10 seg
			}
		} else if(userYRotation > 140.0f && userYRotation < 220.0f) {
			if(currentMaxTime.Subtract(new DateTime(2015, 01, 01, 15, 1, 14)).TotalSeconds < 0 ) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 01, 01, 15, 1, 14);// 10 seg 
			}
		} else if(userPassenger.currentSeat == null) {
			if(currentMaxTime.Subtract(new DateTime(2015, 01, 01, 15, 1, 04)).TotalSeconds < 0 ) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 01, 01, 15, 1, 04);// 10 seg 
			}
		} else if(userPassenger.currentSeat != userPassenger.initialSeat) {
			if(currentMaxTime.Subtract(new DateTime(2015, 01, 01, 15, 00, 59)).TotalSeconds < 0 ) {
				currentTime = currentMaxTime;
				currentMaxTime = new DateTime(2015, 01, 01, 15, 00, 59);// 5 seg
			}
		}
		
		// Clamp so the clock never runs past the current cap.
		if(currentTime.Subtract(currentMaxTime).TotalSeconds > 0) {
			currentTime = currentMaxTime;
		}
			
		// No phase logic runs while the simulated clock is stopped.
		if(this.simulationClockSpeed > 0) {
			if(!initialAdviceTriggered) {
			
				// After 5 simulated seconds the controls GUI appears, once.
				if(currentTime.Subtract(this.initialTime).TotalSeconds > 5) {
					initialAdviceTriggered = true;
					
					this.evacGameUserControls.showGUI = true;
				
				}
			}
			
			// masksTriggered keeps TriggerMasks from firing again.
			if(currentTime.Subtract(this.initialTime).TotalSeconds > 25 && !masksTriggered) {
				TriggerMasks ();
			}
			
			// From 33 to 75 s, the user fails unless a mask is on or currently being taken; this
			// is tested every frame.
			if(currentTime.Subtract(this.initialTime).TotalSeconds > 33 && currentTime.Subtract(this.initialTime).TotalSeconds < 75) {
				// if user hasn't putten his mask yet.
				if(this.userPassenger.oxygenMask == null && !this.userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearOxygenMask")) {
					gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoOxygenMask);
				}
			}	
			
			// From 65 to 75 s the camera shakes for the landing, and an unfastened belt is fatal.
			if(currentTime.Subtract(this.initialTime).TotalSeconds > 65 && currentTime.Subtract(this.initialTime).TotalSeconds  < 75) {
				ShakeCamera.instance.Intensity = 0.1f;
				
				if(!this.userPassenger.hasSeatBeltFastened) {
					gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBeltLanding);
				}
			}
			
			// Past 75 s is the post-impact phase.
			if(currentTime.Subtract(this.initialTime).TotalSeconds > 75) {
				if(!afterImpactSettingsTriggered) {
					
					// Passengers can be shown hurt only when isNonFearful is off.
					if(!isNonFearful) {
						PassengerPersonalizationManager.globalEnableHurt = true;
					}
					
					// LOD bias 2, lowered to 1 when the stored "MobileQuality" preference is
					// "Low".
					QualitySettings.lodBias = 2;
					if(PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low") {
						QualitySettings.lodBias = 1;
					}
					
					SimulationManager.simulationManagerInstance.noAnimDistance = 18;
					ShakeCamera.instance.Intensity = 0;
					
					// To check render
					foreach(Camera c in FindObjectsOfType<Camera>()) {
						// A far clip plane of 10000 keeps distant outside geometry rendered.
						c.farClipPlane = 10000;
					}
					
					// Emergency lighting switches on with the other one-time post-impact settings.
					GameObject.Find ("ERJ145_Lights").GetComponent<EmergencyLightManager>().On();

					afterImpactSettingsTriggered = true;
				}
			
				/****************************
				 * 
				 * BEFORE PEOPLE LEAVE THE AIRCRAFT 
				 * 
				 ****************************************/
				if(userPassenger.chosenExit.Equals(string.Empty)) {
				// FEEDBACKS
					
					/****************************
					 * 
					 * WHILE ON SEAT
					 * 
					 ****************************************/
					if(userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0) {
						
						// Disable oxygen mask.
						foreach(OxygenMask mask in this.oxygenMaskList) {
							// Runs each frame while seated; only masks not yet free are touched.
							if(!mask.free)
								mask.CanDetach ();
						}
						
						// ESPECIAL PASSENGER BEHAVIOR REGARDING LIFE VEST
						if(userPassenger.currentLeafBehavior.Name.Contains("LifeVest")) {
							// lookAtUser doubles as a once-per-vest flag: set here after scolding,
							// cleared when the user stops a LifeVest behaviour.
							if(!nearbyPassenger.lookAtUser) {
								AudioSource nearAS = nearbyPassenger.GetComponent<AudioSource>();
								nearAS.loop = false;
								
								// Clip path is built from currentLanguage and loaded from
								// Resources.
								nearAS.clip = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/"+currentLanguage+"/NP_NoTakeLV", typeof(AudioClip)); 
								nearAS.volume = 1;
								nearAS.Play();
								
								if(useSubtitles && SubtitleManager.subtitleManagerInstance) {
									if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
									} else {
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't waste time with the life vest! We are not on water!");
									}
								}
								
								// Logged as a non-fatal error at the user's position.
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, this.userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
								nearbyPassenger.lookAtUser = true;
							}
						} else {
							nearbyPassenger.lookAtUser = false;
						}
						
						// Stepping into the aisle resets the seat timer.
						if(!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")) {
							if(currentTime.Subtract(this.initialTime).TotalSeconds > 75) {
								// user gets stoped on seats after cabin crash.
								if(!userPassenger.currentLeafBehavior.Name.Contains("StandUp") && 
									!userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") && 
									!userPassenger.currentLeafBehavior.Name.Contains("Unbrace")) {
									// Standing up, unfastening and unbracing count as progress, so
									// they pause the timer.
									stoppedTime += Time.deltaTime;
								}
								
								// Example: stoppedTime reaching 15.01 plays the warning once, and
								// at 25 the level fails and the timer resets.
								if(stoppedTime > 25) {
									stoppedTime = 0;
									noStopAdviceTriggered = false;
									
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
								} else if(stoppedTime > 15 && !noStopAdviceTriggered) {
									noStopAdviceTriggered = true;
								   	
									// Shared 2D audio source used for game-level voice prompts.
									AudioSource gameAudio = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
									gameAudio.loop = false;
									
									gameAudio.clip = (AudioClip)Resources.Load("Sounds/EvacGameSounds/LV5/"+currentLanguage+"/GPStop", typeof(AudioClip)); 
									gameAudio.volume = 1;
									gameAudio.Play();
									
									if(useSubtitles && SubtitleManager.subtitleManagerInstance) {
										if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
										} else {
											SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
										}
									}
									
									EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, this.userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
								}
								
							}
						} else {
							// On the aisle, the seat timer and warning reset.
							stoppedTime = 0;
							noStopAdviceTriggered = false;
						}
						
						// if user just stays on his seat
						if(currentTime.Subtract(this.initialTime).TotalSeconds > 84 && userPassenger.currentSeat == userPassenger.initialSeat) {
							stoppedTime = 0;
							noStopAdviceTriggered = false;
							
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
						}
					} 
				
					/****************************
					 * 
					 * WHILE ON AISLE
					 * 
					 ****************************************/
					else {				
						// Player has taken his luggage and is on the aisle.
						if(userPassenger.hasLuggage && !luggageAdviceTriggered) {
							
							// Warning fires on the first aisle frame with luggage.
							luggageAdviceTriggered = true;
						
							AudioSource gameAudio = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
							gameAudio.loop = false;
						
							gameAudio.clip = (AudioClip)Resources.Load("Sounds/EvacGameSounds/LV5/"+currentLanguage+"/GP7", typeof(AudioClip)); 
							gameAudio.volume = 1;
							gameAudio.Play();
							
							if(useSubtitles && SubtitleManager.subtitleManagerInstance) {
								if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
								} else {
									SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
								}
							}
							
							// The 5-second luggage grace period starts here.
							luggageTimer = 0;
							
							EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, this.userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
						}
						
						// Player has left his luggage without item.
						if(luggageAdviceTriggered && !userPassenger.hasLuggage) {
							// Dropping the luggage stops the warning from looping and clears the
							// grace timer.
							AudioSource gameAudio = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
							gameAudio.loop = false;
							
							luggageTimer = 0;
						}
						
						// Player continues with luggage
						if(luggageAdviceTriggered && userPassenger.hasLuggage) {
							// Fails after 5 s holding luggage or once z drops below 7.5; e.g. z
							// 7.4 fails at once.
							luggageTimer += Time.deltaTime;
							
							if(luggageTimer > 5 || userPassenger.myTransform.position.z < 7.5f) {
								
								AudioSource gameAudio = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
								gameAudio.loop = false;
								
								luggageAdviceTriggered = false;
								luggageTimer = 0;
								stoppedTime = 0;
								
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
							}
						}
						
						// Colliders between smokes
						if(smokeCollider1 == null) {
							// Needs at least two smokeSources; the colliders are fetched once and
							// cached.
							smokeCollider1 = smokeSources[0].GetComponent<Collider>();
						}
						
						if(smokeCollider2 == null) {
							smokeCollider2 = smokeSources[1].GetComponent<Collider>();
						}

						// Dirty trick to avoid bug on position avoiding smoke.
						Bounds smoke1Bounds = smokeCollider1.bounds;
						Bounds smoke2Bounds = smokeCollider2.bounds;
						
						// Each passenger moving on the aisle whose head point, 2 units above its
						// position, is in either smoke bound is switched to a bent-down exit
						// toward its main target.
						foreach(Passenger p in passengers) {
							Vector3 pV = p.transform.position;
							if(p.currentLeafBehavior.Name == "MoveOnAisle") {
								if(smoke1Bounds.Contains(new Vector3(pV.x, pV.y + 2, pV.z))
									||  smoke2Bounds.Contains(new Vector3(pV.x, pV.y + 2, pV.z))) {
									Schemas.PersonBehaviorType bentDownBehavior = new Schemas.PersonBehaviorType ();
									
									bentDownBehavior.Name = "ExitPlane_BentDown";
									bentDownBehavior.Target = p.mainBehavior.target;
									
									p.SetTrackBehavior(bentDownBehavior);
								}
							}
						}
						
						// The smoke timer runs only while the user is upright, not exiting, not
						// carrying or handling luggage and not bent down.
						if(!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit")
							&& !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage") && !userPassenger.isBentDown) {
							// Hacky? sure. It's irregular polygon and user should crawl when near to doors (Wing doors indeed)
							if(!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.WingDoors)) {
								if(smoke1Bounds.Contains(new Vector3(userPassenger.transform.position.x, userPassenger.transform.position.y + 2,userPassenger.transform.position.z ))
									|| smoke2Bounds.Contains(new Vector3(userPassenger.transform.position.x, userPassenger.transform.position.y + 2, userPassenger.transform.position.z ))) {
									// Uses the same head-height point as the passengers; 8
									// continuous seconds is fatal.
									smokeTimer += Time.deltaTime;
									
									if(smokeTimer > 8) {
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.InsideSmoke);
										
										stoppedTime = 0;
										smokeTimer = 0;
										goingTowardsBackTimer = 0;
									}
								} else {
									// Leaving the smoke resets the timer, so exposure must be
									// continuous.
									smokeTimer = 0;
								}
							} else {
								smokeTimer = 0;
							}
						} else {
							smokeTimer = 0;
						}
						
						// Simulate user should crouch or move away because things happen at the front
						if(myHeadCollider.userIsIn) {
							// Plays the warning once per entry into the volume.
							if(!headTriggered) {
								// Trick for a single audio
								headTriggered = true;
							
								// Empty when subtitles are off, so no subtitle text is passed.
								string subtitle = string.Empty;
								
								if(useSubtitles) {
									if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
										subtitle = "Qui c'è fumo! Uscite sulle ali!\nAllontanatevi dal fumo! Uscite sulle ali!";
									} else {
										subtitle = "Fumes are coming from the front!\nExit on the wings! Exit on the wings!";
									}
								}
								
								// Flight assistant warning clip, passed with true and the subtitle
								// text.
								flightAssistant.GetComponent<BlockExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_CabinFumes/"+currentLanguage+"/FA01", true, subtitle);
								
								flightAssistant.lookAtUser = true;
							}
						} else if(headTriggered) {
							headTriggered = false;
						
							// On leaving, the same call gets an empty clip and false.
							flightAssistant.GetComponent<BlockExitBehavior>().PlayClip(string.Empty, false, string.Empty);
							
							flightAssistant.lookAtUser = false;
						}
						
						// Track behaviors to access doors on wings
						if(userPassenger.myTransform.position.z > 1 && userPassenger.myTransform.position.z < 2.35f
							&& userPassenger.myTransform.position.x > -1f) {
							
							// Inside the band near the wing doors, yaw picks which exits are
							// offered. Facing within 30 degrees of 0 or 180 offers both sides, 210
							// to 330 offers the left, and 30 to 150 the right. Example: y = 270
							// adds only LeftOverwing1.
							float y = userPassenger.myTransform.rotation.eulerAngles.y;
							
							if(y > 330 || y < 30 || (y > 150 && y < 210)) {
								Schemas.PersonBehaviorType wingExitBehavior;
								
								wingExitBehavior = new Schemas.PersonBehaviorType ();
								wingExitBehavior.Name = "ReachAndExitDoorOnWings";
								wingExitBehavior.Target = "LeftOverwing1";
								
								userPassenger.behaviorsToAdd.Add(wingExitBehavior);
								
								wingExitBehavior = new Schemas.PersonBehaviorType ();
								wingExitBehavior.Name = "ReachAndExitDoorOnWings";
								wingExitBehavior.Target = "RightOverwing1";
								
								userPassenger.behaviorsToAdd.Add(wingExitBehavior);
							}
							
							if(y >= 210 && y <= 330) {
								Schemas.PersonBehaviorType wingExitBehavior;
								
								wingExitBehavior = new Schemas.PersonBehaviorType ();
								wingExitBehavior.Name = "ReachAndExitDoorOnWings";
								wingExitBehavior.Target = "LeftOverwing1";
								
								userPassenger.behaviorsToAdd.Add(wingExitBehavior);
							}
							
							if(y >= 30 && y <= 150) {
								Schemas.PersonBehaviorType wingExitBehavior;
								
								wingExitBehavior = new Schemas.PersonBehaviorType ();
								wingExitBehavior.Name = "ReachAndExitDoorOnWings";
								wingExitBehavior.Target = "RightOverwing1";
								
								userPassenger.behaviorsToAdd.Add(wingExitBehavior);
							}
						} else {
							// Outside the band, the offered exit behaviours are cleared.
							userPassenger.behaviorsToAdd.Clear();
						}
					
						if(!userAtWingDoorsTriggered) {
							// On the first frame on the wing-door aisle, the pre-door volume is
							// enabled and draw and animation distances are raised.
							if(userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.WingDoors)) {
								preWingDoorCollider.gameObject.SetActive(true);
								
								userAtWingDoorsTriggered = true;
								
								SimulationManager.simulationManagerInstance.noAnimDistance = 50f;
								QualitySettings.lodBias = 5.5f;
							}
						}
						
						if(userAtWingDoorsTriggered) {
							if(preWingDoorCollider.userIsIn || postWingDoorCollider.userIsIn) {
								// Inside either wing-door volume, the user fails after 10 s or
								// when z goes above 4.2 or below -1.8.
								if(goingTowardsBackTimer > 10 || userPassenger.myTransform.position.z > 4.2f || userPassenger.myTransform.position.z < -1.8f) {
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									
									stoppedTime = 0;
									goingTowardsBackTimer = 0;
								} else {
									goingTowardsBackTimer += Time.deltaTime;
								}
							} else {
								// Leaving both volumes resets the wing-door timer.
								goingTowardsBackTimer = 0;
							}
						}
						
						// Aisle idleness counts only at zero speed without luggage and while not
						// bending or exiting.
						if(evacGameUserControls.currentSpeed == 0 && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Bend")
							&& !userPassenger.currentLeafBehavior.Name.Contains("Exit")) {
							stoppedTime += Time.deltaTime;
							
							// Example: at 10.01 s the warning plays once, and at 20 s the level
							// fails and all related timers reset.
							if(stoppedTime > 20) {
								stoppedTime = 0;
								goingTowardsBackTimer = 0;
								noStopAdviceTriggered = false;
								
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
							} else if(stoppedTime > 10 && !noStopAdviceTriggered) {
								noStopAdviceTriggered = true;
							   	
								AudioSource gameAudio = GameObject.Find ("2DSoundEvent").GetComponent<AudioSource>();
								gameAudio.loop = false;
								
								gameAudio.clip = (AudioClip)Resources.Load("Sounds/EvacGameSounds/LV5/"+currentLanguage+"/GPStop", typeof(AudioClip)); 
								gameAudio.volume = 1;
								gameAudio.Play();
								
								if(useSubtitles && SubtitleManager.subtitleManagerInstance) {
									if(subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano) {
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
									} else {
										SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
									}
								}
								
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, this.userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
							}
						} else {
							// Any movement resets the aisle idle timer and its warning.
							stoppedTime = 0;
							noStopAdviceTriggered = false;
						}
					}
				} else {
					
					/*****
					 * POST EXIT COMMON ANIM
					 ***********************************************/
					if(!postExitEventsTriggered) {
						// One-time cleanup after exit: draw and animation distances go up, and
						// interior sounds, seat LODs and some smoke are removed.
						SimulationManager.simulationManagerInstance.noAnimDistance = 70f;
						QualitySettings.lodBias = 10;
						
						// Audio Sources
						for(int i = 0; i < insideAudioSourcesParents.Length; i++) {
							// Null entries in the parent list are skipped.
							if(insideAudioSourcesParents[i]) {
								for(int j = 0; j < insideAudioSourcesParents[i].childCount; j++) {
									Transform childTransform = insideAudioSourcesParents[i].GetChild(j);
								
									if(childTransform) {
										// Children holding an Aisle are kept even when far from
										// the user.
										if(Utils.FloorDistance(childTransform.position, this.evacGameUserControls.transform.position) > 4 && childTransform.GetComponent<Aisle>() == null) {
											Destroy(childTransform.gameObject);
										}
									}
								}
							}
						}
						
						// Render Oclusion for seats
						Transform seatsTransform = GameObject.Find ("Seats").GetComponent<Transform>();
						
						for(int i = 0; i < seatsTransform.childCount; i++) {
							string name = seatsTransform.GetChild(i).name;
							
							// Seats whose names contain (11), (12) or (13) keep their LOD groups;
							// the rest are disabled.
							if(!name.Contains("(12)") && !name.Contains("(11)") && !name.Contains("(13)")) {
								Utils.DisableLODGroup(seatsTransform.GetChild(i).GetComponent<LODGroup>());
								seatsTransform.GetChild(i).GetComponent<LODGroup>().enabled = false;
							}
						}
						
						// Three smoke objects are removed, and the fourth is moved to a fixed
						// position.
						Destroy(GameObject.Find ("CabinSmoke1"));
						Destroy(GameObject.Find ("CabinSmoke2"));
						Destroy(GameObject.Find ("CabinSmoke3"));
						
						GameObject.Find ("CabinSmoke4").GetComponent<Transform>().position = new Vector3(0f, 0.8f, 1.24f);
						
						postExitEventsTriggered = true;
					}
					
					// Check unsafe areas showfeedback
					if(userPassenger.currentLeafBehavior.Name.Contains("Jump")) {
						// Once set, the jump flag stays on for the rest of the level.
						jumpedFromWing = true;
					}
					
					if(!jumpedFromWing) {
						// was at wait ?
						for(int i = 0; i < wingColliders.Length; i++) {
							// Before jumping, standing in any wing collider is fatal.
							if(wingColliders[i].userIsIn) {
								unsafeAreaTime = 0;
							
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FallFromWingsWrongPlace);
							}
						}
					} else {
						// After jumping, the unsafe-area colliders become the fatal zones.
						for(int i = 0; i < this.unsafeAreaColliders.Length; i++) {
							if(unsafeAreaColliders[i].userIsIn) {
								unsafeAreaTime = 0;
								
								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
							}
						}
					}
					
					// was at wait ?
					if(userPassenger.currentLeafBehavior.Name.Contains("Idle")) {
						// Accumulates only while the behaviour name contains "Idle"; above 40 s
						// the level fails.
						unsafeAreaTime += Time.deltaTime;
						
						if(unsafeAreaTime > 40) {
							unsafeAreaTime = 0;
							
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a retry point by failure cause, after the shared handling in base.BackInTime.
	/// </summary>
	public override void BackInTime (EvacGameErrorManager.FatalErrorCause gameOverCause) {
		base.BackInTime (gameOverCause);
		
		switch(gameOverCause) {
			case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
				// Still in the initial seat past 74 s moves the user to the seat on its left; the
				// clock is not changed.
				if(currentTime.Subtract(this.initialTime).TotalSeconds > 74 && userPassenger.currentSeat == userPassenger.initialSeat) {
					userPassenger.AssignSeat(airplane.GetSeatOnLeft(userPassenger.initialSeat));
				}
				
				currentTime = currentTime;
			break;
			
			case EvacGameErrorManager.FatalErrorCause.NoSeatBeltLanding:
				// Rewinds to 39 s, giving 26 s before the 65-second belt check.
				currentTime = initialTime.AddSeconds(39);
			break;
			
			case EvacGameErrorManager.FatalErrorCause.NoOxygenMask:
				// Rewinds to 23 s, 2 s before the 25-second mask trigger.
				currentTime = initialTime.AddSeconds(23);
			break;
			
			case EvacGameErrorManager.FatalErrorCause.KeepLuggage :
				// Puts the user at the initial seat's z, keeping x and y, with the clock at 78 s,
				// after impact.
				userPassenger.myTransform.position = new Vector3(userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z);
				currentTime = initialTime.AddSeconds(78);
			break;
			
			// These causes change nothing beyond the base handling.
			case EvacGameErrorManager.FatalErrorCause.DrownOnAisle :
			break;
			case EvacGameErrorManager.FatalErrorCause.InsideSmoke :
			break;
			case EvacGameErrorManager.FatalErrorCause.LongInsideSmoke :
			break;
			case EvacGameErrorManager.FatalErrorCause.BurstOnAisle :
				// When the user is in a wing-door volume, they respawn at "DoorAisleRespawnPlace".
				if(postWingDoorCollider.userIsIn || preWingDoorCollider.userIsIn) {
					userPassenger.myTransform.position = GameObject.Find("DoorAisleRespawnPlace").transform.position;
				}
				
				currentTime = currentTime;
			break;
			
			case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea :
				if(jumpedFromWing) {
					// After a jump, an exit name containing "R" picks the right-side outside
					// respawn, and any other name picks the left.
					if(userPassenger.chosenExit.Contains("R")) {
						userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
						userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
					} else {
						userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
						userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
					}
				} else {
					// Before a jump, the user respawns at the "OutsideRespawnPlace" child of the
					// object named by chosenExit.
					userPassenger.myTransform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;
					userPassenger.myTransform.rotation = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").rotation;
				}
								
				currentTime = currentTime;
			break;
			
			default :
				currentTime = currentTime;
			break;
		}
	}
}
