/*
 * Runs a scripted rejected-takeoff evacuation level on top of SimulationManagerForEvacGame. Start
 * finds named passengers, crew, colliders and doors, and FadeIn reveals the scene. Update runs a
 * timeline keyed to seconds elapsed since initialTime, and it holds the simulation clock at a cap
 * (currentMaxTime) that only moves forward as the user reaches evacuation milestones. Checks on
 * seat, aisle, luggage carriers, doors and exits raise game-overs through gameOverManager.
 * BackInTime, the per-cause override, then repositions people and rewinds or keeps the clock so
 * the player can retry, reading flags such as burstOnAisleNearLuggager that Update sets.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Schemas;
using System.Xml.Serialization;

public class SMForERJ145AbortedTakeOff: SimulationManagerForEvacGame {

	/// <summary>
	/// Another aircraft that Update moves along +z between 1 and 35 seconds of elapsed time and
	/// then destroys; after destruction Unity's overloaded bool test makes the `if(takingOffB777)`
	/// guard false, so the block stops running.
	/// </summary>
	public Transform takingOffB777; 

	private bool initialAdviceTriggered;
	private bool callToHeadTriggered;
	/// <summary>
	/// Speed of takingOffB777 in units per second; it starts at 0 and grows by 3 per second while
	/// the aircraft moves.
	/// </summary>
	private float currB777Speed;
	private bool e145TurnTriggered;
	private bool e145TakeOffTriggered;

	/// <summary>
	/// These four passengers, and nearbyPassenger, are found by name in Start; if the scene lacks
	/// one, Update dereferences a null field.
	/// </summary>
	private Passenger luggager14c;
	private Passenger luggager10b;
	private Passenger follower18b;
	private Passenger luggager8b;

	/// <summary>
	/// The pre and post colliders around the front right door; the post one stays inactive until
	/// the user first enters the Doors1 aisle.
	/// </summary>
	private RedirectCollider preDoor1RCollider;
	private RedirectCollider postDoor1RCollider;

	/// <summary>
	/// CallToHeadCollider raises wasTriggeredByUser on user contact; Update both reads and clears
	/// this flag.
	/// </summary>
	private CallToHeadCollider myCallToHeadCollider;
	private Passenger nearbyPassenger;
	private CrewMember flightAssistant;

	private CallToHeadCollider myLuggageTrap1Collider;
	private CallToHeadCollider myLuggageTrap2Collider;

	/// <summary>
	/// Colliders that keep the aisle blocked until each luggage passenger has picked up luggage
	/// (hadLuggage); Update only ever disables them.
	/// </summary>
	private BoxCollider luggager1Block;
	private BoxCollider luggager2Block;
	private BoxCollider luggager3Block;

	private Door rightOverwingDoor;
	private Door leftOverwingDoor;

	/// <summary>
	/// Set just before a BurstOnAisle game-over raised while a luggage passenger holds the aisle,
	/// so BackInTime replays that cause as BurstBecauseOfLuggager instead.
	/// </summary>
	private bool burstOnAisleNearLuggager;

	private bool luggageAdviceTriggered;
	private bool postExitEventsTriggered;

	/// <summary>
	/// Seconds the user has carried luggage since the luggage warning; more than 5 ends the game
	/// with KeepLuggage.
	/// </summary>
	private float luggageTimer;
	/// <summary>
	/// Seconds the user has spent inside the door 1R colliders since the flight assistant's first
	/// call; 0 means the call has not played yet for this visit.
	/// </summary>
	private float goingTowardsBackTimer;
	/// <summary>
	/// Idle-time accumulator shared by the on-seat check (advice at 15 s, game over at 25 s) and
	/// the aisle check (advice at 10 s, game over at 20 s).
	/// </summary>
	private float stoppedTime;

	private bool noStopAdviceTriggered;

	private bool userAtFrontDoorsTriggered;

	/// <summary>
	/// Upper bound for currentTime. Update raises it only when a later milestone is reached, so the
	/// scripted clock freezes until the user makes progress.
	/// </summary>
	private System.DateTime currentMaxTime;

	private bool afterImpactSettingsTriggered;
	/// <summary>
	/// Accumulates seconds the user stays Idle after choosing an exit, across separate idle spells;
	/// it is cleared only when it raises a game-over.
	/// </summary>
	private float unsafeAreaTime;

	private bool userAtDoor1RTriggered;

	/// <summary>
	/// Stops a second FireDoor game-over while an overwing door is still opening; it goes back to
	/// false once neither door is opening.
	/// </summary>
	private bool openedWrongExitTriggered;

	/// <summary>
	/// Parents whose child sound objects are destroyed, when farther than 4 units from the user,
	/// once the user has chosen an exit.
	/// </summary>
	public Transform[] insideAudioSourcesParents;

	// Use this for initialization
	protected override void Awake() {
		// Call base Awake
		base.Awake();
	}	 

	// Use this for initialization
	protected override void Start () {
		// Call base Start | I will not need to change this file anymore
		base.Start ();

		//Change the level name | At least something easy to edit
		EvacGameLogger.loggerInstance.levelName = "RejectedTakeOff";
		// Start runs base.Start first so the base fields used below (passengers, crew, logger) are
		// set up before this level overrides them.
		EvacGameLogger.loggerInstance.levelNum = 5;

		//Search for specific passengers | This can be easily pre-determined, just drag and drop with this code outside the game
		for(int i = 0; i < passengers.Length; i++){
			// Contains rather than equality, so if several passengers match, each gets an
			// AudioSource and a TalkingHumanPassenger and the last one in the array is kept as
			// nearbyPassenger.
			if (passengers [i].name.Contains ("nearby")) {
				nearbyPassenger = passengers[i];

				//I add a personalized AudioSource
				AudioSource newAudioSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
				// Fully 3D sound, full volume within 2 units and fading out to 15 units, so the
				// life-vest warning is heard only near this passenger.
				newAudioSource.spatialBlend = 1.0f;
				newAudioSource.maxDistance = 15.0f;
				newAudioSource.spread = 90f;
				newAudioSource.minDistance = 2.0f;

				nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger> ();

			}// Nearby passenger trigger
			else if(passengers[i].name == "Luggager 14C"){
				luggager14c = passengers[i];
				// Each luggage passenger is scaled down a little on its own; the three factors
				// differ (0.89, 0.95, 0.90).
				luggager14c.myTransform.localScale = new Vector3(0.89f, 0.89f, 0.89f);
			}
			else if(passengers[i].name == "Luggager 10B"){
				luggager10b = passengers[i];
				luggager10b.myTransform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
			}
			else if(passengers[i].name == "Luggager 8B"){
				luggager8b = passengers[i];
				luggager8b.myTransform.localScale = new Vector3(0.90f, 0.90f, 0.90f);
			}
			else if(passengers[i].name == "Follower 18B"){
				follower18b = passengers[i];
			}
		}// End of passenger search

		//Search for specific crew members 
		for(int i = 0; i < crew.Length; i++){
			// Only the crew member named exactly "Flight Assistant 1L" is used; it plays the door
			// calls later on.
			if(crew[i].name == "Flight Assistant 1L"){
				flightAssistant = crew[i];
			}
		}// End of crew members search


		//Get specified colliders
		myCallToHeadCollider = GameObject.Find("CallToHeadCollider").GetComponent<CallToHeadCollider>();

		// LuggageTrap colliders reuse the CallToHeadCollider type only for its wasTriggeredByUser
		// flag, which the clock milestones read.
		myLuggageTrap1Collider = GameObject.Find("LuggageTrap1Collider").GetComponent<CallToHeadCollider>();
		myLuggageTrap2Collider = GameObject.Find("LuggageTrap2Collider").GetComponent<CallToHeadCollider>();

		preDoor1RCollider = GameObject.Find("PreDoor1RCollider").GetComponent<RedirectCollider>();

		postDoor1RCollider = GameObject.Find("PostDoor1RCollider").GetComponent<RedirectCollider>();
		// Kept inactive so its userIsIn cannot count before the user has reached the Doors1 aisle;
		// Update activates it then.
		postDoor1RCollider.gameObject.SetActive(false);

		//Get specified colliders for luggage
		luggager1Block = GameObject.Find("Luggager1Block").GetComponent<BoxCollider>();
		// GameObject.Find returns null when no object has the name, and GetComponent on that
		// throws, so these scene names must exist.
		luggager2Block = GameObject.Find("Luggager2Block").GetComponent<BoxCollider>();
		luggager3Block = GameObject.Find("Luggager3Block").GetComponent<BoxCollider>();

		rightOverwingDoor = GameObject.Find("RightOverwing1").GetComponent<Door>();
		leftOverwingDoor = GameObject.Find("LeftOverwing1").GetComponent<Door>();

		//Various initialization
		stoppedTime = 0.0f;
		// goingTowardsBackTimer must start at 0 because that value is what marks the first frame
		// inside the door 1R colliders.
		goingTowardsBackTimer = 0.0f;
		unsafeAreaTime = 0f;

		//Initialize the time
		currentMaxTime = new DateTime(2015,1,1,15,0,54);

		initialAdviceTriggered = false;
		afterImpactSettingsTriggered = false;
		postExitEventsTriggered = false;
		userAtDoor1RTriggered = false;

		burstOnAisleNearLuggager = false;

		// FadeIn runs as a coroutine so the waits inside it do not block Start.
		StartCoroutine(FadeIn());
	}// End of Start

	/// <summary>
	/// Hides the scene at the lowest LOD bias while the screen is dark, turns the user's head,
	/// fades in over 3 s, and half a second into the fade raises the LOD bias to 0.8 and sets
	/// noAnimDistance to 4.
	/// </summary>
	private IEnumerator FadeIn(){
		QualitySettings.lodBias = 0.0f;
		yield return new WaitForSeconds(1.5f);
		userPassenger.GetComponent<UserControls>().ForceHeadRotationToValue(70f);

		FadeInOut.instance.FadeIn(3.0f);
		yield return new WaitForSeconds(0.5f);
		QualitySettings.lodBias = 0.8f;
		SimulationManager.simulationManagerInstance.noAnimDistance = 4f;

	}// End of FadeIn

	// Update is called once per frame
	protected override void Update () {
		//Call the base one
		base.Update();

		// Milestone chain for the clock cap, tested from the furthest milestone back, so only the
		// furthest one reached counts in a frame: luggager 10B dropped luggage, trap 2 hit, z
		// beyond 1.7, trap 1 hit, user off any seat, user on another seat.
		if(luggager10b.hadLuggage && !luggager10b.hasLuggage){
			// A negative offset means the target is later than the cap. Then currentTime jumps to
			// the old cap and the cap moves up, so the cap can only grow. For example, going from
			// the starting cap to the seat-change milestone adds 4 seconds of allowed time.
			var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,30,0));
			if(timeOffset.TotalSeconds < 0){
				this.currentTime = currentMaxTime;
				this.currentMaxTime = new DateTime(2015,1,1,15,30,0);
			}
		}
		else if(myLuggageTrap2Collider.wasTriggeredByUser){
			 var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,15));
			 if(timeOffset.TotalSeconds < 0){
                this.currentTime = currentMaxTime;
                this.currentMaxTime = new DateTime(2015,1,1,15,1,15);
            }
		}
		else if(userPassenger.myTransform.position.z > 1.7f){
			 var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,10));
			 if(timeOffset.TotalSeconds < 0){
                this.currentTime = currentMaxTime;
                this.currentMaxTime = new DateTime(2015,1,1,15,1,10);
            }
		}
		else if(myLuggageTrap1Collider.wasTriggeredByUser){
			 var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,5));
			 if(timeOffset.TotalSeconds < 0){
                this.currentTime = currentMaxTime;
                this.currentMaxTime = new DateTime(2015,1,1,15,1,5);
            }
		}
		else if(userPassenger.currentSeat == null){
			var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,1,0));
			if(timeOffset.TotalSeconds < 0){
                this.currentTime = currentMaxTime;
                this.currentMaxTime = new DateTime(2015,1,1,15,1,0);
            }
		}
		else if(userPassenger.currentSeat != userPassenger.initialSeat){
			 var timeOffset = currentMaxTime.Subtract(new DateTime(2015,1,1,15,0,58));
			 if(timeOffset.TotalSeconds < 0){
                this.currentTime = currentMaxTime;
                this.currentMaxTime = new DateTime(2015,1,1,15,0,58);
            }
		}

		 // Clamp: however far the base Update advanced currentTime, it never passes the current
		 // cap, so the timeline below stalls until the next milestone.
		 var timeOffsetEnd = currentTime.Subtract(currentMaxTime);
         if(timeOffsetEnd.TotalSeconds > 0){
            this.currentTime = currentMaxTime;
         }

		//Only trigger events if the clock exists
		if(simulationClockSpeed > 0.0f){		

			// The events below only compare currentTime with initialTime, so the clamp above also
			// delays them.
			if(!initialAdviceTriggered){
				TimeSpan interval = currentTime.Subtract(initialTime);
				//If more than X seconds have passed
				if(interval.TotalSeconds > 5){
					initialAdviceTriggered = true;
					// After more than 5 seconds of simulated time the user's GUI is shown, once.
					evacGameUserControls.showGUI = true;
				}
			}

			if(takingOffB777){
				TimeSpan interval = currentTime.Subtract(initialTime);
				//If more than X seconds have passed
				if(interval.TotalSeconds > 1){
					// From 1 to 35 seconds the aircraft accelerates at 3 units/s². Speed reaches
					// 70 about 23.3 s after motion starts (around 24.3 s elapsed); after that it
					// also climbs 3.5 units/s. x is forced to 0 in both branches.
					if(interval.TotalSeconds < 35){
						currB777Speed += 3f * Time.deltaTime;
						if(currB777Speed < 70f){
							takingOffB777.position = new Vector3(0f, 0f, takingOffB777.position.z + currB777Speed * Time.deltaTime);
						}else{
							takingOffB777.position = new Vector3(0f, takingOffB777.position.y + 3.5f * Time.deltaTime, takingOffB777.position.z + currB777Speed * Time.deltaTime);
						}

					}else{
						// Once 35 seconds have passed the aircraft object is removed for good;
						// later frames skip this block.
						Destroy(takingOffB777.gameObject);
					}
				}
				
			}

			// The ERJ145 turn starts once after 21 seconds and its takeoff roll after 36 seconds.
			// BackInTime clears e145TakeOffTriggered so the roll can start again.
			if(!e145TurnTriggered){
				TimeSpan interval = currentTime.Subtract(initialTime);
				//If more than X seconds have passed
				if(interval.TotalSeconds > 21){
					e145TurnTriggered = true;
					GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetTrigger("StartToTurn");
				}
			}

			if(!e145TakeOffTriggered){
				TimeSpan interval = currentTime.Subtract(initialTime);
				//If more than X seconds have passed
				if(interval.TotalSeconds > 36){
					e145TakeOffTriggered = true;
					GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetBool("TakeOffStarted",true);
				}
			}

			//After 58 seconds
			TimeSpan elapsed = currentTime.Subtract(initialTime);
			// Impact phase: strictly between 58 and 65 seconds the camera shakes, and any frame
			// with an unfastened belt ends the game. At exactly 65 neither branch runs.
			if(elapsed.TotalSeconds > 58){
				//Only in these 7 seconds
				if(elapsed.TotalSeconds < 65){

					// Fearful users get a strong shake (0.8) and non-fearful users a mild one
					// (0.2).
					ShakeCamera.instance.Intensity = (!isNonFearful? 0.8f:0.2f);
					if(!userPassenger.hasSeatBeltFastened){
						gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBeltTakeOff);
					}

				}else{

					if(elapsed.TotalSeconds > 65){
						// Runs once after the impact: it enables hurt for fearful users only,
						// raises detail (lower on "Low" mobile quality), stops the shake, extends
						// every camera's far clip, and turns on the emergency lights.
						if(!afterImpactSettingsTriggered){
							if(!isNonFearful){
								PassengerPersonalizationManager.globalEnableHurt = true;
							}
							//Enable full detail again
							QualitySettings.lodBias = 2f;
							if(PlayerPrefs.GetString("MobileQuality",string.Empty) == "Low"){
								QualitySettings.lodBias = 1f;
							}
							SimulationManager.simulationManagerInstance.noAnimDistance = 18f;
							ShakeCamera.instance.Intensity = 0f;
							foreach(Camera cam in FindObjectsOfType<Camera>()) {
								cam.farClipPlane = 10000;
							}
							GameObject.Find("ERJ145_Lights").GetComponent<EmergencyLightManager>().On();
							afterImpactSettingsTriggered = true;

						}

						// An empty chosenExit means the user is still inside the cabin; the else
						// branch further down handles the time after an exit is chosen.
						if(userPassenger.chosenExit.Equals(string.Empty)){
							// A non-null seat with a row other than 0 counts as being on a seat;
							// anything else falls to the aisle logic below.
							if((userPassenger.GetCurrentSeat() != null) && (userPassenger.GetCurrentSeat().row != 0)){
								//If the user has put the life vest on
								if(userPassenger.currentLeafBehavior.Name.Contains("LifeVest")){
									if(!nearbyPassenger.lookAtUser){
										AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
										audioSource.loop = false;
										audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
										audioSource.volume = 1.0f;
										audioSource.Play();
										if(useSubtitles && SubtitleManager.subtitleManagerInstance){
                                            if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            {
                                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
                                            }
                                            else
                                            {
                                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't waste time with the life vest! We are not on water!");
                                            }
										}
										EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
										nearbyPassenger.lookAtUser = true;

									}
								}else{
									nearbyPassenger.lookAtUser = false;
								}

								//We exclude the seat exit from this stuff, so we dont take away the stepping on seats count
								if(!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")){

									// Seat idle time only counts after 66 seconds and not while
									// standing up, unfastening or unbracing. At or before 66
									// seconds, or while stepping onto the aisle, the timer and
									// advice latch are cleared.
									TimeSpan interval4 = currentTime.Subtract(initialTime);
									if(interval4.TotalSeconds > 66){
										//Not in these actions
										if(!userPassenger.currentLeafBehavior.Name.Contains("StandUp") 
											&& !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt")
											&& !userPassenger.currentLeafBehavior.Name.Contains("Unbrace")	){


											stoppedTime += Time.deltaTime;
										
										}

										// A fresh 25 seconds of idling is needed after each
										// game-over because the timer is reset here before
										// GameOver is raised.
										if(stoppedTime > 25.0f){
											stoppedTime = 0.0f;
											noStopAdviceTriggered = false;
											gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
										}else if(stoppedTime > 15.0f && !noStopAdviceTriggered){
											noStopAdviceTriggered = true;
											AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
											audioSource.loop = false;
											audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
											audioSource.volume = 1.0f;
											audioSource.Play();
											if(useSubtitles && SubtitleManager.subtitleManagerInstance){
                                                if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                                {
                                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                                }
                                                else
                                                {
                                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                                }
                                            }
											EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
										}
									}else{
										stoppedTime = 0.0f;
										noStopAdviceTriggered = false;
									}
								}else{
									stoppedTime = 0.0f;
									noStopAdviceTriggered = false;
								}


								//Kill after 74 seconds if we are still on the seat
								if((currentTime.Subtract(initialTime).TotalSeconds > 74) && userPassenger.currentSeat == userPassenger.initialSeat){
									stoppedTime = 0.0f;
									noStopAdviceTriggered = false;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
								}

								//Opened a wrong door
								if(rightOverwingDoor.opening && !openedWrongExitTriggered){ 
									stoppedTime = 0.0f;
									openedWrongExitTriggered = true;
									gameOverManager.openedDoor = rightOverwingDoor;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
								}
								else if(leftOverwingDoor.opening && !openedWrongExitTriggered){ 
									stoppedTime = 0.0f;
									openedWrongExitTriggered = true;
									gameOverManager.openedDoor = leftOverwingDoor;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
								}else{
									openedWrongExitTriggered = false;
								}

								}else{

								//If we are NOT on a seat
								if(userPassenger.hasLuggage && !luggageAdviceTriggered){
									luggageAdviceTriggered = true;
									
									AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
									audioSource.loop = false;
									audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
									audioSource.volume	= 1.0f;
									audioSource.Play();
									if(useSubtitles && SubtitleManager.subtitleManagerInstance){
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        {
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
                                        }
                                        else
                                        {
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
                                        }
									}

									luggageTimer = 0f;
									EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
								}

								//If the passenger has already left the luggage...
								if(luggageAdviceTriggered && !userPassenger.hasLuggage){
									AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
									audioSource.loop = false;
									//This was moved from the previous if to only trigger when the user leaves the luggage
									luggageTimer = 0f;
								}

								//Throw mother fucker outside the game
								if(luggageAdviceTriggered && userPassenger.hasLuggage){
									luggageTimer += Time.deltaTime;

									//If we are back in the seats of just looking ahead, we reset the diagnostic
									if(luggageTimer > 5.0f || (userPassenger.myTransform.position.z > -0.55f)){

										AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
										audioSource.loop = false;
										luggageAdviceTriggered = false;
										luggageTimer = 0f;
										stoppedTime = 0.0f;

										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);

									}//Keep luggage timer
								}//OnAisle chech

								//------ Luggage things START ------

								//First we remove the block if the passenger got off
								if(luggager14c.hadLuggage){
									luggager1Block.enabled = false;
								}


								//As long as it exists, we check if it still needs to be there
								if(luggager14c.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager")){
									//If the user gets too close|
									if(userPassenger.myTransform.position.z > 1.27f){

										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);

									}
									else if(Utils.FloorDistance(luggager14c.myTransform.position,userPassenger.myTransform.position) > 3f){
										burstOnAisleNearLuggager = true;
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									}
								}//End of luggage collission

								//Overwing doors evacuation
								if(userPassenger.myTransform.position.z > 1.32f && userPassenger.myTransform.position.z < 1.97f && userPassenger.myTransform.position.x > -1f){

									//Third zone is 30 - 150
									//Second zone is -30 - 30
									//First zone is 330 - 30
									float yAngle = userPassenger.myTransform.rotation.eulerAngles.y;
									// Yaw within 30° of 0 or 180 offers both overwing doors; 210
									// to 330 inclusive offers only the left; 30 to 150 inclusive
									// only the right. For example, yaw 30 fails the first test and
									// matches the third, so only the right door is added.
									if(yAngle > 330f || yAngle < 30f || (yAngle > 150f && yAngle < 210f)){
										PersonBehaviorType newBehavior = new PersonBehaviorType();
										newBehavior.Name = "ReachAndForceOpenDoorOnWings";
										newBehavior.Target = "LeftOverwing1";
										userPassenger.behaviorsToAdd.Add(newBehavior);

										newBehavior = new PersonBehaviorType();
										newBehavior.Name = "ReachAndForceOpenDoorOnWings";
										newBehavior.Target = "RightOverwing1";
										userPassenger.behaviorsToAdd.Add(newBehavior);
									}
									if(yAngle >= 210f && yAngle <= 330f){
										PersonBehaviorType newBehavior = new PersonBehaviorType();
										newBehavior.Name = "ReachAndForceOpenDoorOnWings";
										newBehavior.Target = "LeftOverwing1";
										userPassenger.behaviorsToAdd.Add(newBehavior);
									}
									if(yAngle >= 30f && yAngle <= 150f){
										PersonBehaviorType newBehavior = new PersonBehaviorType();
										newBehavior.Name = "ReachAndForceOpenDoorOnWings";
										newBehavior.Target = "RightOverwing1";
										userPassenger.behaviorsToAdd.Add(newBehavior);
									}

								}else{
									userPassenger.behaviorsToAdd.Clear();
								}

								//Second step: Update if the passanger got luggage
								if(luggager10b.hadLuggage){
									luggager2Block.enabled = false;
								}

								if(luggager10b.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager")){
									if(userPassenger.myTransform.position.z > 3.85f){

										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);

									}
									else if(Utils.FloorDistance(luggager10b.myTransform.position, userPassenger.myTransform.position) > 3f){
										burstOnAisleNearLuggager = true;
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									}
								}

								//Third step: Update is if the passenger got luggage
								if(luggager8b.hadLuggage){
									luggager3Block.enabled = false;
								}

								if(luggager8b.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("WarnLuggager")){

									//If the user is close enough...
									if(myCallToHeadCollider.wasTriggeredByUser){
										myCallToHeadCollider.wasTriggeredByUser = false;
										//Throw him out
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
										
									}
									else if(Utils.FloorDistance(luggager8b.myTransform.position, userPassenger.myTransform.position) > 3f){
										burstOnAisleNearLuggager = true;
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									}
								}
								//------ Luggage things END ------

								//Get out advice for 5A
								if(myCallToHeadCollider.wasTriggeredByUser && !callToHeadTriggered){
									callToHeadTriggered = true;
									
									string subtitleString = string.Empty;
									if(useSubtitles){
                                        if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                        {
                                            subtitleString = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                        }
                                        else
                                        {
                                            subtitleString = "Come here! Use this exit!\\nCome here! Use this exit!";
                                        }
									}

									flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA01",subtitleString);
									flightAssistant.lookAtUser = true;
									flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");
								}

								//Get out advice for .4R
								//If the passenger has entered...
								if(!userAtDoor1RTriggered){
									if(userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.Doors1)){

										postDoor1RCollider.gameObject.SetActive(true);
										userAtDoor1RTriggered = true;
										SimulationManager.simulationManagerInstance.noAnimDistance = 50f;
										QualitySettings.lodBias = 5.5f;

									}
								}

								if(userAtDoor1RTriggered){
									// Inside either door 1R collider: the first frame plays FA01
									// and starts goingTowardsBackTimer. After that, more than 10
									// seconds, or z outside 7.5 to 10.7, stops the clip and raises
									// BurstOnAisle.
									if(preDoor1RCollider.userIsIn || postDoor1RCollider.userIsIn){

										// Clearing this lets the "jump" call FA02 play again the
										// next time the user leaves these colliders while still in
										// Doors1.
										userAtFrontDoorsTriggered = false;

										//If it is the first time entering
										if(goingTowardsBackTimer == 0f){
											
											//Say "Get out"
											string subtitleString = string.Empty;
											if(useSubtitles){
                                                if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                                {
                                                    subtitleString = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                                }
                                                else
                                                {
                                                    subtitleString = "Come here! Use this exit!\\nCome here! Use this exit!";
                                                }
											}

											flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA01",subtitleString);
											flightAssistant.lookAtUser = true;
											flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");

											goingTowardsBackTimer += Time.deltaTime;
										}else{

											//Timeout for user to jump out
											if(goingTowardsBackTimer > 10f || userPassenger.myTransform.position.z > 10.7f || userPassenger.myTransform.position.z < 7.5f){
												flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty,string.Empty);
												// Cleared so BackInTime takes its door branch, which
												// respawns the user at DoorAisleRespawnPlace, and
												// not the luggage-passenger branch.
												burstOnAisleNearLuggager = false;

												gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);

												//Reset the control for the next iteration
												stoppedTime = 0.0f;
												goingTowardsBackTimer = 0.0f;
											}else{
												goingTowardsBackTimer += Time.deltaTime;
											}

										}
									}else{

										//Not in the doors collider
										goingTowardsBackTimer = 0f;

										//If the user gets to the doors (different collider) we change the advice
										if(!userAtFrontDoorsTriggered){
											
											if(userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1)){
												userAtFrontDoorsTriggered = true;
												//Say "Get out"
												string subtitleString = string.Empty;
												if(useSubtitles){
                                                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                                    {
                                                        subtitleString = "Saltate e correte via!\\nSaltate e correte via!";
                                                    }
                                                    else
                                                    {
                                                        subtitleString = "Jump and run away!\\nJump and run away!";
                                                    }
												}

												flightAssistant.GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV_RejectedTakeOff/" + currentLanguage + "/FA02",subtitleString);
												flightAssistant.lookAtUser = true;
												flightAssistant.GetComponent<Animator>().Play("CrewSpecific.GoRight");
											}

										}//Doors check
									}//Door check.tris
								}//User close 





								//Still around
								if(evacGameUserControls.currentSpeed == 0 
									&& !userPassenger.hasLuggage 
									&& !userPassenger.currentLeafBehavior.Name.Contains("Luggage") 
									&& !userPassenger.currentLeafBehavior.Name.Contains("Bend")
									&& !userPassenger.currentLeafBehavior.Name.Contains("Exit")
									&& !luggager10b.hasLuggage
									&& !luggager14c.hasLuggage
									&& !luggager8b.hasLuggage
								){


									stoppedTime += Time.deltaTime;
									
									// Advice at 10 seconds, game over at 20.
									// burstOnAisleNearLuggager is cleared so BackInTime does not
									// treat it as a luggage-passenger collision.
									if(stoppedTime > 20f){
										stoppedTime = 0.0f;
										goingTowardsBackTimer = 0.0f;
										noStopAdviceTriggered = false;

										burstOnAisleNearLuggager = false;
										gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
									}else if(stoppedTime > 10f && !noStopAdviceTriggered){
										noStopAdviceTriggered = true;

										AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
										audioSource.loop = false;
										audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
										audioSource.volume = 1.0f;
										audioSource.Play();
										if(useSubtitles && SubtitleManager.subtitleManagerInstance){
                                            if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                                            {
                                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                            }
                                            else
                                            {
                                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                            }
										}
										EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
									}
								}else{
									stoppedTime = 0.0f;
									noStopAdviceTriggered = false;
								}
								
							}
							

						}else{

							//Once the user has chosen an exit and is not jumping...
							if(!postExitEventsTriggered && !userPassenger.currentLeafBehavior.Name.Contains("Jump")){

								SimulationManager.simulationManagerInstance.noAnimDistance = 70f;

								QualitySettings.lodBias = 10f;

								// Destroy is deferred to the end of the frame in Unity, so
								// childCount and GetChild indices stay stable while this loop
								// removes distant sound objects.
								for(int i = 0; i < insideAudioSourcesParents.Length; i++){
									if(insideAudioSourcesParents[i]){
										for(int j = 0; j < insideAudioSourcesParents[i].childCount; j++){
											Transform soundT = insideAudioSourcesParents[i].GetChild(j);
											if(soundT && Utils.FloorDistance(soundT.position, evacGameUserControls.transform.position) > 4f){
												Destroy(soundT.gameObject);
											}
										}
									}
								}

								Transform seatsParentT = GameObject.Find("Seats").GetComponent<Transform>();
								for(int i = 0; i < seatsParentT.childCount; i++){
									string seatName = seatsParentT.GetChild(i).name;
									// Seats whose names contain "(1)" or "(2)" keep their LOD
									// groups; every other seat child has its LOD group disabled.
									if(!seatName.Contains("(1)") && !seatName.Contains("(2)")){
										Utils.DisableLODGroup(seatsParentT.GetChild(i).GetComponent<LODGroup>());
										seatsParentT.GetChild(i).GetComponent<LODGroup>().enabled=false;
									}
								}

								postExitEventsTriggered = true;

							}

							//If the passenger is in unsafe areas
							for(int i = 0; i < unsafeAreaColliders.Length; i++){
								if(unsafeAreaColliders[i].userIsIn){
									unsafeAreaTime = 0f;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
								}
							}

							//If the passenger is idle
							if(userPassenger.currentLeafBehavior.Name.Contains("Idle")){

								unsafeAreaTime +=  Time.deltaTime;
								//If you got here you die
								if(unsafeAreaTime > 40f){
									unsafeAreaTime = 0f;
									gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);

								}

							}

						}//End of exit code

					}//Second part of e145 timers

				}//End of e145 timers

			}//End of 58 seconds


		}//End of simulation time > 0.0f

	}

	/// <summary>
	/// Base BackInTime runs first, then each cause adjusts positions, behaviors and currentTime for
	/// the retry. Causes without a case keep the current time.
	/// </summary>
	public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause){
		base.BackInTime(gameOverCause);
		switch(gameOverCause){
			case EvacGameErrorManager.FatalErrorCause.NoSeatBeltTakeOff:
				// Rewinds to 35 seconds, one before the takeoff trigger at 36, and resets the
				// takeoff animator bool and flag so Update restarts the roll.
				currentTime = initialTime.AddSeconds(35);
				GameObject.Find("ERJ145_Prefab").GetComponent<Animator>().SetBool("TakeOffStarted",false);
				e145TakeOffTriggered = false;
			break;
			case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
				//Respawn outside, on the side of the chosen exit
				if(userPassenger.chosenExit.Contains("R")){
					userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
					userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
				}else{
					userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
					userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
				}
				currentTime = currentTime;
				break;
			case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:

				//The only case in this level, as the luggager always can get stuck, can be that the user used the
				//emergency exit, and this caused the luggager to trigger his run so the user had it on his back while on 2B
				//But for the same reason that not always happens, we check it here, if the user was on seat 2B when he burst
				//there was no one, just pull him back to 2A so he can run again

				TimeSpan interval = currentTime.Subtract(initialTime);
				// If the user burst while still in the original seat past 74 seconds, they are
				// moved to the seat on its left so the retry starts there.
				if((interval.TotalSeconds > 74) && (userPassenger.currentSeat == userPassenger.initialSeat)){
					userPassenger.AssignSeat(airplane.GetSeatOnLeft(userPassenger.initialSeat));
				}

				currentTime = currentTime;
				break;
			case EvacGameErrorManager.FatalErrorCause.KeepLuggage:
				//Simulate user getting up to get his luggage
				//Move the user
				userPassenger.myTransform.position = new Vector3(userPassenger.myTransform.position.x,userPassenger.myTransform.position.y,userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z);
				//Move the follower
				follower18b.myTransform.position = new Vector3(userPassenger.myTransform.position.x,userPassenger.myTransform.position.y,userPassenger.initialSeat.gameObject.GetComponent<Transform>().position.z - 1f);
				//Go back some time
				currentTime = initialTime.AddSeconds(78);
			break;
			case EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager:

				// This behavior object is reused below for the luggage passenger, the follower and
				// every passenger moved near the wing.
				PersonBehaviorType luggagerBehavior = new PersonBehaviorType(); 
				luggagerBehavior.Name = "ExitPlane";
                luggagerBehavior.HealthCondition = HealthConditionType.Healthy;

				float mainWingX;
				Bounds mainWingBounds;
				float otherZMin;
				float otherZMax;

				//This has to be visually nice so it is not repetitive, we created a little switch with time here to visually move him to the main wing
				if(currentTime.Subtract(initialTime).TotalSeconds < 86){
					
					//Move the seat
					Transform overHeadBinT = GameObject.Find("OverheadBin_05").transform;
					// Closes the overhead bin and shows the luggage-on-shelf object, whose name is
					// the bin's name with "OverheadBin" replaced. Both luggage flags are cleared
					// and the hand-held luggage is hidden, as if the luggage had been stowed
					// again.
					overHeadBinT.localEulerAngles = new Vector3(0f,0f,0f);
					overHeadBinT.parent.Find(overHeadBinT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
					luggager14c.hasLuggage = false;
					luggager14c.hadLuggage = false;
					luggager14c.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);

					//Set this position to visually work well
					GameObject mainWing = GameObject.Find("WingsTo2");
					mainWingX = mainWing.transform.position.x;
					mainWingBounds = mainWing.GetComponent<Collider>().bounds;

					//Move the user
					userPassenger.myTransform.position = new Vector3(mainWingX,userPassenger.myTransform.position.y,myLuggageTrap1Collider.transform.position.z - 0.7f);

					//Move the luggage
					luggager14c.myTransform.position = new Vector3(mainWingX,luggager14c.myTransform.position.y,luggager14c.initialSeat.gameObject.transform.position.z);

					//Move the follower
					follower18b.myTransform.position = new Vector3(mainWingX,follower18b.myTransform.position.y,myLuggageTrap1Collider.transform.position.z - 1.7f);

					//Change luggager behavior
					luggagerBehavior = new PersonBehaviorType();
                    // Holds the luggage passenger Idle at first; RestartLuggager switches them to
                    // ExitPlane_WithLuggage after 5 seconds.
                    luggagerBehavior.Name = "Idle";
                    luggagerBehavior.Target = "1R";
					luggager14c.SetTrackBehavior(luggagerBehavior);
					StartCoroutine(RestartLuggager(luggager14c));

					//Set the other one
					luggagerBehavior.Name = "ExitPlane";
					luggagerBehavior.Target = follower18b.mainBehavior.target;
					follower18b.SetTrackBehavior(luggagerBehavior);

					//other passenger z's limits
					otherZMin = follower18b.myTransform.position.z - 0.5f;
					otherZMax = luggager14c.myTransform.position.z + 0.5f;
				}
				else if(currentTime.Subtract(initialTime).TotalSeconds < 96){
					//Move the seat
					Transform overHeadBinT = GameObject.Find("OverheadBin_03").transform;
					overHeadBinT.localEulerAngles = new Vector3(0f,0f,0f);
					overHeadBinT.parent.Find(overHeadBinT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
					luggager10b.hasLuggage = false;
					luggager10b.hadLuggage = false;
					luggager10b.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);
					//Set this position to visually work well
					GameObject mainWing = GameObject.Find("WingsTo1");
					mainWingX = mainWing.transform.position.x;
					mainWingBounds = mainWing.GetComponent<Collider>().bounds;

					//Move the user
					userPassenger.transform.position = new Vector3(mainWingX,userPassenger.transform.position.y,myLuggageTrap2Collider.transform.position.z - 0.7f);

					//Move the luggage
					luggager10b.transform.position = new Vector3(mainWingX,luggager10b.transform.position.y,luggager10b.initialSeat.gameObject.transform.position.z);

					//Move the follower
					follower18b.myTransform.position = new Vector3(mainWingX,follower18b.myTransform.position.y,myLuggageTrap2Collider.transform.position.z - 1.7f);

					//Change luggager behavior
					luggagerBehavior = new PersonBehaviorType();
					luggagerBehavior.Name = "Idle";
					luggagerBehavior.Target = "1R";
                    luggagerBehavior.HealthCondition = HealthConditionType.Healthy;
					luggager10b.SetTrackBehavior(luggagerBehavior);
					StartCoroutine(RestartLuggager(luggager10b));

					//Set the other one
					luggagerBehavior.Name = "ExitPlane";
					luggagerBehavior.Target = follower18b.mainBehavior.target;
					follower18b.SetTrackBehavior(luggagerBehavior);

					//other passenger z's limits
					otherZMin = follower18b.myTransform.position.z - 0.5f;
					otherZMax = luggager10b.myTransform.position.z + 0.5f;
				}else{
					//Move the seat
					Transform overHeadBinT = GameObject.Find("OverheadBin_02").transform;
					overHeadBinT.localEulerAngles = new Vector3(0f,0f,0f);
					overHeadBinT.parent.Find(overHeadBinT.name.Replace("OverheadBin","LuggageOnShelfPassenger")).gameObject.SetActive(true);
					luggager8b.hasLuggage = false;
					luggager8b.hadLuggage = false;
					luggager8b.myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);
					//Set this position to visually work well
					GameObject mainWing = GameObject.Find("WingsTo1");
					mainWingX = mainWing.transform.position.x;
					mainWingBounds = mainWing.GetComponent<Collider>().bounds;

					//Move the user
					userPassenger.transform.position = new Vector3(mainWingX,userPassenger.transform.position.y,luggager3Block.transform.position.z - 0.7f);

					//Move the luggage
					luggager8b.transform.position = new Vector3(mainWingX,luggager8b.transform.position.y,luggager8b.initialSeat.gameObject.transform.position.z);

					//Move the follower
					follower18b.myTransform.position = new Vector3(mainWingX,follower18b.myTransform.position.y,luggager3Block.transform.position.z - 1.7f);

					//Change luggager behavior
					luggagerBehavior = new PersonBehaviorType();
					luggagerBehavior.Name = "Idle";
					luggagerBehavior.Target = "1R";
                    luggagerBehavior.HealthCondition = HealthConditionType.Healthy;
					luggager8b.SetTrackBehavior(luggagerBehavior);
					StartCoroutine(RestartLuggager(luggager8b));

					//Set the other one
					luggagerBehavior.Name = "ExitPlane";
					luggagerBehavior.Target = follower18b.mainBehavior.target;
					follower18b.SetTrackBehavior(luggagerBehavior);

					//other passenger z's limits
					otherZMin = follower18b.myTransform.position.z - 0.5f;
					otherZMax = luggager8b.myTransform.position.z + 0.5f;
				}

				//Get the user z
				float userZ = userPassenger.transform.position.z;
				//Every one else who is close enough
				for(int i = 0; i < passengers.Length; i++){
					Vector3 passPosition = passengers[i].transform.position;
					if(passengers[i] != userPassenger && 
						passengers[i] != luggager14c && 
						passengers[i] != luggager10b &&
						passengers[i] != luggager8b &&
						passengers[i] != follower18b &&
						otherZMin < passPosition.z && passPosition.z < otherZMax &&
						mainWingBounds.Contains(passPosition)
					){
						//Move him once near the main wing
						//If he is in front of the user
						if(passPosition.z > userZ){
							passengers[i].transform.position = new Vector3(mainWingX,passPosition.y,otherZMax);
							// The band grows as passengers are placed, so a passenger just beyond
							// the first limits can still match later in the loop.
							otherZMax += 0.5f;
						}else{
							passengers[i].transform.position = new Vector3(mainWingX,passPosition.y,otherZMin);
							otherZMin -= 0.5f;
						}
						//And give him the exit by wings behavior
						luggagerBehavior.Name = "ExitPlane";
						luggagerBehavior.Target = passengers[i].mainBehavior.target;
						passengers[i].SetTrackBehavior(luggagerBehavior);
					}
				}

				currentTime = currentTime;
				break;
			case EvacGameErrorManager.FatalErrorCause.FireDoor:
				currentTime = currentTime;
				// The user is moved out of the cabin over several frames by AfterFireDoor, not at
				// once.
				StartCoroutine(AfterFireDoor());
				break;
			case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:

				//If he was on the big luggage line
				if(burstOnAisleNearLuggager){
					burstOnAisleNearLuggager = false;
					BackInTime(EvacGameErrorManager.FatalErrorCause.BurstBecauseOfLuggager);
				}else if(postDoor1RCollider.userIsIn || preDoor1RCollider.userIsIn){
					userPassenger.myTransform.position = GameObject.Find("DoorAisleRespawnPlace").transform.position;
					currentTime = currentTime;
				}
				else{
					currentTime = currentTime;
				}
				break;
			default:
				currentTime = currentTime;
				break;
		}// End of switch
	}//End of back in time

	/// <summary>
	/// The 5-second wait lets the user, now placed past the luggage passenger, get ahead before the
	/// passenger heads for 1R with luggage.
	/// </summary>
	private IEnumerator RestartLuggager(Passenger luggager){
		yield return new WaitForSeconds(5f);
		PersonBehaviorType newBehavior = new PersonBehaviorType();
		newBehavior.Name = "ExitPlane_WithLuggage";
        newBehavior.HealthCondition = HealthConditionType.Healthy;
        newBehavior.Target = "1R";
		luggager.SetTrackBehavior(newBehavior);
	}

	/// <summary>
	/// Half-second steps: release the seat block, clear the seat, switch to Idle, then move the
	/// user to WingsAisleRespawnPlace with the follower 1.7 units behind and sent toward its own
	/// exit.
	/// </summary>
	private IEnumerator AfterFireDoor(){
		userPassenger.GetComponent<Animator>().SetBool("OnSeatBlock",false);
		yield return new WaitForSeconds(0.5f);

		userPassenger.AssignSeat(null);

		yield return new WaitForSeconds(0.5f);

		PersonBehaviorType newBehavior = new PersonBehaviorType(); 
		newBehavior.Name = "Idle";
		userPassenger.SetUserSelectedBehavior(newBehavior);

		yield return new WaitForSeconds(0.5f);

		//Move to the exit aisle
		Transform exitAisleRespawn = GameObject.Find("WingsAisleRespawnPlace").GetComponent<Transform>();
		userPassenger.myTransform.position = exitAisleRespawn.position;
		userPassenger.myTransform.rotation = exitAisleRespawn.rotation;

		follower18b.myTransform.position = new Vector3(exitAisleRespawn.position.x,follower18b.myTransform.position.y,exitAisleRespawn.position.z - 1.7f);
		newBehavior = new PersonBehaviorType();
		newBehavior.Name = "ExitPlane";
        newBehavior.HealthCondition = HealthConditionType.Healthy;
		newBehavior.Target = follower18b.mainBehavior.target;
		follower18b.SetTrackBehavior(newBehavior);

	}

}
