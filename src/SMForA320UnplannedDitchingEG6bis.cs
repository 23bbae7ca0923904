/*
 * Runs the scripted A320 water-landing level. A per-frame timeline, measured in seconds since
 * initialTime, drives the explosion, the slowed seat-belt check, the brace check and the emergency
 * lights. Rule checks on the user's passenger cover the life vest, luggage, the wrong door, early
 * inflation, idle time on seats or aisle and raft seating, and either log non-fatal errors or end
 * the game through gameOverManager. Scenario events such as water activation, the call-to-head
 * collider or reaching the Doors1 aisle re-route other passengers and trigger crew clips and
 * animations, each guarded by a one-shot flag. A phase machine at the end of Update toggles
 * passenger and seat LOD groups and tunes lodBias and noAnimDistance, while BackInTime rewinds the
 * clock to just before the seat-belt or brace check.
 */
using System;
using UnityEngine;
using Schemas;


/*! \class SMForA320UnplannedDitchingEG6bis
 * \brief Handles the simulation for A320 - water landing for EG6.
 * 
 * Contains game logic for water landing EG6 level (errors, behaviors, etc.).
 */
public class SMForA320UnplannedDitchingEG6bis : SimulationManagerForEvacGame {

	//! Manager for the explosion sounds and particle effects.
	public ExplosionManager explosionManager;

	/// <summary>
	/// One-shot flag set when the explosion starts after 20 s; it also gates stopping the explosion
	/// after 63 s.
	/// </summary>
	private bool explosionTriggered;
    /// <summary>
    /// Set once the user has a life vest and the nearby passenger has been sent toward 2L; nothing
    /// in this class clears it, so that re-routing happens a single time.
    /// </summary>
    private bool nearbyPassengerExitTriggered;
    /// <summary>
    /// Guards the wrong-door game over for door 2R; it is cleared on every frame in which that
    /// check does not fire.
    /// </summary>
    private bool openedWrongExitTriggered;
    /// <summary>
    /// Scripted passengers found in Start by a name containing "nearby" or "redirect"; each gets
    /// its own 3D AudioSource and TalkingHumanPassenger, and both are skipped by the
    /// water-activation re-routing.
    /// </summary>
    private Passenger nearbyPassenger;
	private Passenger redirectPassenger;
	/// <summary>
	/// Set when the luggage warning plays and cleared only just before the KeepLuggage game over,
	/// so dropping and taking luggage again does not replay the warning.
	/// </summary>
	private bool luggageAdviceTriggered;
    /// <summary>
    /// One-shot flags for the water activation, the first call-to-head crew reaction and the user
    /// first reaching the Doors1 aisle; the phase machine also reads the first two.
    /// </summary>
    private bool waterActivationTriggered;
    private bool callToHeadTriggered;
    private bool userAtFrontDoorsTriggered;
	/// <summary>
	/// Seconds the user has held luggage since the warning; above 7 the game ends.
	/// </summary>
	private float luggageTimer;
	/// <summary>
	/// Seconds the user has stood without a life vest; above 10 the game ends, and a value of 0
	/// also tells the forgotten-vest check that no warning is in progress.
	/// </summary>
	private float lifeVestTimer;

	/// <summary>
	/// Idle seconds shared by the seat and aisle checks: above 10 a non-fatal error is logged once,
	/// above 20 the game ends. Because both branches use it, time gathered idling on a seat carries
	/// over if the user goes straight into an idle state on the aisle.
	/// </summary>
	private float stoppedTime;
	/// <summary>
	/// Makes the 10 s idle log fire once per idle spell; reset whenever idling stops or the game
	/// ends.
	/// </summary>
	private bool noStopAdviceTriggered;
    /// <summary>
    /// Limits the raft warning to once per continuous TrySeatingOnRaft behavior.
    /// </summary>
    private bool raftAdviceTriggered;

    /// <summary>
    /// Scene objects looked up once in Start; Update reads wasTriggeredByUser and activated from
    /// them every frame.
    /// </summary>
    private CallToHeadCollider myCallToHeadCollider;
	private WaterEffectManager myWaterEffectManager;

    /// <summary>
    /// Built in Start with the same indexing as passengers, so entry i always belongs to
    /// passengers[i].
    /// </summary>
    private LODGroup[] passengerLODGroups;
    /// <summary>
    /// World-space bounds of the two near-door wing boxes, taken once in Start; the AfterImpact
    /// phase tests passenger positions against them.
    /// </summary>
    private Bounds nearLeftOverwing;
    private Bounds nearRightOverwing;

    /// <summary>
    /// Phases of the LOD optimisation, advanced one step at a time in declared order by the switch
    /// at the end of Update; AfterExit is final.
    /// </summary>
    private enum EG6OptimizationPhase { BeforeStarting, DuringFlight, AfterImpact, AfterCallToHead, AtDoors1, AfterExit};
    private EG6OptimizationPhase currentOptimizationPhase;

    /// <summary>
    /// Cached source for non-positional sounds; the AtDoors1 phase sets its volume to 1.
    /// </summary>
    private AudioSource twoDSoundAudioSource;

    //! Called when the associated script is loaded.
	protected override void Awake()
	{
        base.Awake();
    }

    //! Called (once) at the start of the game.
	protected override void Start()
	{
        base.Start();

        // Tags the logger with this level before Update logs any events.
        EvacGameLogger.loggerInstance.levelName = "WaterLanding";
        EvacGameLogger.loggerInstance.levelNum = 2;

        // Each passenger whose name contains "nearby" or "redirect" becomes a scripted speaker; if
        // several names match, the last in the array is kept. The added source is fully 3D
        // (spatialBlend 1), audible from 2 to 15 units with a 90 degree spread.
        for (int i = 0; i < passengers.Length; i++)
		{
            if (passengers[i].name.Contains("nearby"))
            {
                nearbyPassenger = passengers[i];
                /* Add audio source for single use */
                AudioSource passengerPrincipalAudioSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                passengerPrincipalAudioSource.spatialBlend = 1;
                passengerPrincipalAudioSource.maxDistance = 15;
                passengerPrincipalAudioSource.spread = 90;
                passengerPrincipalAudioSource.minDistance = 2;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }

			if (passengers[i].name.Contains("redirect"))
			{
				redirectPassenger = passengers[i];
				/* Add audio source for single use */
				AudioSource passengerPrincipalAudioSource = redirectPassenger.gameObject.AddComponent<AudioSource>();
				passengerPrincipalAudioSource.spatialBlend = 1;
				passengerPrincipalAudioSource.maxDistance = 15;
				passengerPrincipalAudioSource.spread = 90;
				passengerPrincipalAudioSource.minDistance = 2;
				redirectPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
			}
        }

        // Update reads both every frame, so the level needs one of each in the scene.
        myCallToHeadCollider = GameObject.FindObjectOfType<CallToHeadCollider>();
        myWaterEffectManager = GameObject.FindObjectOfType<WaterEffectManager>();	//results in null if not found

		stoppedTime = 0;

		// Cached once so the phase machine does not call GetComponent for every passenger on each
		// pass.
		passengerLODGroups = new LODGroup[passengers.Length];
		for (int i = 0; i < passengers.Length; i++)
		{
			passengerLODGroups[i] = passengers[i].GetComponent<LODGroup>();
		}

		// The first Update after Start runs the BeforeStarting branch and hides distant
		// passengers.
		currentOptimizationPhase = EG6OptimizationPhase.BeforeStarting;

		// These lookups need objects with these exact names and components in the scene, or Start
		// stops with a null reference.
		nearLeftOverwing = GameObject.Find("LeftWingCloseToDoor").GetComponent<BoxCollider>().bounds;
		nearRightOverwing = GameObject.Find("RightWingCloseToDoor").GetComponent<BoxCollider>().bounds;
        
        twoDSoundAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();

        // Runs as a coroutine so Start returns at once while the fade waits.
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Keeps lodBias at 0 for 1.5 s while the scene settles, then starts a 3 s fade-in and sets
    /// lodBias to 0.5; the DuringFlight phase raises it again after 80 s.
    /// </summary>
    System.Collections.IEnumerator FadeIn()
    {
        QualitySettings.lodBias = 0;
        yield return new WaitForSeconds(1.5f);
        /* A little fade in effect to load scene */
        FadeInOut.instance.FadeIn(3.0f);

        QualitySettings.lodBias = 0.5f;
    }


    //! Called every frame.
    protected override void Update()
	{
        // Base logic runs first; every timed check below compares currentTime with initialTime in
        // seconds.
        base.Update();

        // Scenario rules run only while the clock is running and the user has a leaf behavior,
        // since many checks read currentLeafBehavior.Name; the inflate flag and the phase machine
        // after this block run regardless.
        if (simulationClockSpeed > 0 && userPassenger.currentLeafBehavior != null)
		{
			if (!explosionTriggered)
			{
				// After 20 s the explosion plays once and the user GUI is shown.
				if (currentTime.Subtract(initialTime).TotalSeconds > (20.0))
				{
					explosionManager.Play();

					explosionTriggered = true;

					evacGameUserControls.showGUI = true;
				}
			}

            // Between 45 and 50 s the clock runs at a third of normal speed and an unfastened seat
            // belt ends the game; the speed is reassigned on every frame inside the window.
            if (currentTime.Subtract(initialTime).TotalSeconds > (45.0) && currentTime.Subtract(initialTime).TotalSeconds < (50.0)) //Before fasten is updated
			{
				simulationClockSpeed = 1f / 3f;

				//seat belt not fastened, user is dead
				if (!userPassenger.hasSeatBeltFastened)
				{
					gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBelt);
				}
			}
            
			// The 50 to 51 s window restores normal speed, again reassigned on every frame inside
			// it.
			if(currentTime.Subtract(initialTime).TotalSeconds > (50.0) && currentTime.Subtract(initialTime).TotalSeconds < (51.0))
			{
				simulationClockSpeed = 1f;
			}

			if (explosionTriggered)
			{
				// Stop is called on every frame after 63 s, not just once.
				if (currentTime.Subtract(initialTime).TotalSeconds > (63.0))
				{
					explosionManager.Stop();
				}
			}

            // Between 70 and 73 s, not bracing or not being belted ends the game; a rewind after
            // NoBrace returns to 58 s, 12 s before this window opens.
            if ((!userPassenger.isBracing || !userPassenger.hasSeatBeltFastened) 
				&& currentTime.Subtract(initialTime).TotalSeconds > (70.0) //Before brace is updated
				&& currentTime.Subtract(initialTime).TotalSeconds < (73.0)) //after brace correctly argued
			{
				gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoBrace);
			}
			
			/* Show lights only after brace */
			if(currentTime.Subtract(initialTime).TotalSeconds > (73.0) 
			   && currentTime.Subtract(initialTime).TotalSeconds < (80.0))
			{
				// From 73 to 80 s the emergency lights are switched on each frame, with a scene
				// search by name each time.
				GameObject.Find("A320_Lights").GetComponent<EmergencyLightManager>().On();

                // Hurt effects are switched on only when isNonFearful is false.
                if (!isNonFearful)
				{
                    /* 	For high-low realism */
                    PassengerPersonalizationManager.globalEnableHurt = true;
                }
			}


            // Life-vest warning, applied only while the user has a current seat reference.
            // Standing without a vest makes the nearby passenger look at the user; the first such
            // frame plays NP7, shows a subtitle and logs StandNoVest. Sitting down or taking the
            // vest clears the look flag and timer, so standing again without a vest repeats the
            // warning.
            if (userPassenger.currentSeat != null)
			{
				/* Status wrong We need also to check if the user has an inflated vest */
				if (!userPassenger.isSeated && !userPassenger.hasLifeVest)
				{
					/* Set lookAtUser after seating, not before */
					if (!nearbyPassenger.lookAtUser)
					{
                        // lookAtUser is still false here, which marks the first frame of this
                        // stand-up.
                        AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
                        audioSource.loop = false;

						/* Null if fearful */
						if (!SimulationManager.simulationManagerInstance.isNonFearful)
						{
							// With isNonFearful true no clip is loaded, and Play below uses
							// whatever clip the source already holds.
							audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/NP7");
						}

                        audioSource.volume = 1;
                        audioSource.Play();

                        if (useSubtitles && SubtitleManager.subtitleManagerInstance != null)
                        {
                            if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                            {
                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non hai sentito? Mettiti il giubbotto di salvataggio che trovi sotto il sedile.\\nHey! Mettiti il giubbotto!");
                            }
                            else
                            {
                                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Haven't you heard? Put on the life vest that is under your seat.\\nHey! Put on the life vest!");
                            }
                        }

                        EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.StandNoVest));
                    }
					nearbyPassenger.lookAtUser = true;

					// Example: standing without a vest for 10.1 s in a row pushes the timer past
					// 10 and ends the game with NoTakeLifeVest.
					lifeVestTimer += Time.deltaTime;

					// Not realizing
					if (lifeVestTimer > 10.0f)
					{
						AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
						audioSource.loop = false;

						nearbyPassenger.lookAtUser = false;
						lifeVestTimer = 0.0f;

						gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoTakeLifeVest);
					}
				}
				else
				{
					// Any frame in which the user is seated or has a vest clears the timer and the
					// look flag.
					AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
					audioSource.loop = false;

					nearbyPassenger.lookAtUser = false;
					lifeVestTimer = 0.0f;
				}
			}

			// As soon as the user has a vest, the nearby passenger gets a single new exit behavior
			// toward door 2L.
			if (!nearbyPassengerExitTriggered && userPassenger.hasLifeVest)
            {
				nearbyPassengerExitTriggered = true;

				/* Behavior type deserializer */
				PersonBehaviorType personBehavior = new PersonBehaviorType();
				personBehavior.Name = "ExitPlane_CheckCartsAfterReachingExit";

				// Can potentially collide with the blocked carts
				personBehavior.Target = "2L";

				nearbyPassenger.SetTrackBehavior(personBehavior);
			}


			/* Second case test with luggage take */
			if (userPassenger.hasLuggage && !luggageAdviceTriggered)
			{
				// First frame the user holds luggage: GP10 plays on the shared 2D source, a
				// subtitle is shown and TakenLuggage is logged.
				luggageAdviceTriggered = true;

				AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                audioSource.loop = false;

                /* Null if fearful */
				if (!SimulationManager.simulationManagerInstance.isNonFearful)
				{
					audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/GP10");
				}
				audioSource.volume = 1;
                audioSource.Play();

                if (useSubtitles && SubtitleManager.subtitleManagerInstance != null)
                {
                    if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Perché hai preso il bagaglio?\\nMollalo! Lascia il bagaglio. Ti rallenta.");
                    }
                    else
                    {
                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Why have you taken your luggage?\\nDrop it! Leave the luggage. It slows you down.");
                    }
                }

				luggageTimer = 0.0f;

				EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
			}

			// Dropping the luggage resets the timer, so only an unbroken hold counts toward the
			// limit.
			if (luggageAdviceTriggered && !userPassenger.hasLuggage)
			{
				AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
				audioSource.loop = false;

				luggageTimer = 0.0f;
			}

			if (luggageAdviceTriggered && userPassenger.hasLuggage)
			{
				// Example: holding luggage for 7.1 s after the warning ends the game with
				// KeepLuggage.
				luggageTimer += Time.deltaTime;

				if (luggageTimer > 7.0f)
				{
					AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
					audioSource.loop = false;

					luggageAdviceTriggered = false;
					luggageTimer = 0.0f;

					gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
				}
			}

			// When the water effect activates, passengers are re-routed once to the overwing
			// stops. Those already exiting through 2R or 2L, and non-KO passengers seated beyond
			// row 20 in columns B/C or D/E, go to the matching side. The first three per side go
			// to Overwing1 and later ones to Overwing2; columns A and F beyond row 20 are left
			// unchanged.
			if (myWaterEffectManager.activated && !waterActivationTriggered)
            {
                //Rest of passengers exit in same over wing

		        int countLeft = 0;
		        int countRight = 0;
		        PersonBehaviorType personBehavior;

		        // countLeft and countRight are shared by both cases, so array order decides who
		        // fills Overwing1. Example: two 2L exiters followed by two row-22 B/C passengers
		        // give three LeftOverwing1 targets and one LeftOverwing2.
		        for (int index = 0; index < passengers.Length; index++)
		        {
			        if (passengers[index] == nearbyPassenger || passengers[index] == redirectPassenger || passengers[index].mainBehavior == null)
				        continue;

			        // Case Passengers exit during drifting
			        if(passengers[index].mainBehavior.behaviorName.Contains("Exit") && passengers[index].mainBehavior.target != null)
			        {
					        // Passengers exit row 11
					        if (passengers[index].mainBehavior.target.Equals("2R"))
					        {
						        personBehavior = new PersonBehaviorType();
						        personBehavior.Name = "ExitPlane_StopAtExit";
						        if (countRight < 3)
						        {
							        personBehavior.Target = "RightOverwing1";
							        countRight++;
						        }
						        else
						        {
							        personBehavior.Target = "RightOverwing2";
						        }
						        passengers[index].SetTrackBehavior(personBehavior);
					        }
					        else if (passengers[index].mainBehavior.target.Equals("2L"))
					        {
						        personBehavior = new PersonBehaviorType();
						        personBehavior.Name = "ExitPlane_StopAtExit";
						        if (countLeft < 3)
						        {
							        personBehavior.Target = "LeftOverwing1";
							        countLeft++;
						        }
						        else
						        {
							        personBehavior.Target = "LeftOverwing2";
						        }
						        passengers[index].SetTrackBehavior(personBehavior);
					        }
			        }
			        // Case Passengers exit from earlierrows but during drift, they will be til the active ones so no boarding
 				    else if(!passengers[index].mainBehavior.behaviorName.Contains("KO") && passengers[index].initialSeat.row > 20)
			        {
				        if(passengers[index].initialSeat.column == Schemas.SeatColumnType.B ||
					        passengers[index].initialSeat.column == Schemas.SeatColumnType.C)
				        {
					        personBehavior = new PersonBehaviorType();
					        personBehavior.Name = "ExitPlane_StopAtExit";
					        if (countLeft < 3)
					        {
						        personBehavior.Target = "LeftOverwing1";
						        countLeft++;
					        }
					        else
					        {
						        personBehavior.Target = "LeftOverwing2";
					        }
					        passengers[index].SetTrackBehavior(personBehavior);
				        }
				        else if(passengers[index].initialSeat.column == Schemas.SeatColumnType.D ||
					        passengers[index].initialSeat.column == Schemas.SeatColumnType.E)
				        {
					        personBehavior = new PersonBehaviorType();
					        personBehavior.Name = "ExitPlane_StopAtExit";
					        if (countRight < 3)
					        {
						        personBehavior.Target = "RightOverwing1";
						        countRight++;
					        }
					        else
					        {
						        personBehavior.Target = "RightOverwing2";
					        }
					        passengers[index].SetTrackBehavior(personBehavior);
				        }
			        }
		        }

                // The redirect passenger always goes to RightOverwing2, and the 2R redirect
                // capsule becomes a trigger from this point on.
                waterActivationTriggered = true;

                personBehavior = new PersonBehaviorType();
                personBehavior.Name = "ExitPlane_StopAtExit";
                personBehavior.Target = "RightOverwing2";
                redirectPassenger.SetTrackBehavior(personBehavior);
                GameObject.Find("RedirectCollider2R").GetComponent<CapsuleCollider>().isTrigger = true;
            }


            // Starting to open door 2R ends the game with WaterDoor. The nearby passenger's
            // cart-check behavior is muted first, and the door is handed to the game-over manager
            // before GameOver is called.
            if (userPassenger.currentLeafBehavior.Name.Equals("OpenFloorLevelDoor")
				&& userPassenger.currentLeafBehavior.Target.Equals("2R") && !openedWrongExitTriggered)
            {
				stoppedTime = 0;
				openedWrongExitTriggered = true;

				/* To avoid target inconsistency */
				nearbyPassenger.GetComponent<CheckDoorBlockedByCartsBehavior>().noPlay = true;

				var wrongDoor = GameObject.Find(userPassenger.currentLeafBehavior.Target).GetComponent<Door>();
				gameOverManager.openedDoor = wrongDoor;
				gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.WaterDoor);
            }
            else
			{
				// Cleared on every frame in which the check above does not fire, including the
				// frame right after it fired.
				openedWrongExitTriggered = false;
			}

            // While the user is in the call-to-head collider this runs every frame. Overwing-bound
            // passengers with no chosen exit, and not seated in rows 10 or 11, switch to the front
            // door on that side. That happens when they started before row 10, or when every seat
            // of the matching row and side is taken (row 10 for Overwing1, row 11 for Overwing2).
            if (myCallToHeadCollider.wasTriggeredByUser)
		    {
			    #region Case boarded middle row passengers end in wings
			    // Passengers entering scenario with behavior [exit, no row 10/11, target right or left overwings]
			    for (int index = 0; index < passengers.Length; index++)
			    {
				    if (passengers[index] == nearbyPassenger)
					    continue;

				    if(passengers[index].mainBehavior != null)
				    {
					    // Case Passengers exit from earlier rows boarded
					    if(passengers[index].mainBehavior.target != null && passengers[index].mainBehavior.behaviorName.Contains("Exit")
							&& passengers[index].chosenExit == string.Empty)
					    {
                            // The null test comes first, so row is read only when a seat exists;
                            // passengers with no current seat are included.
                            if (passengers[index].currentSeat == null || (passengers[index].currentSeat.row != 10 && passengers[index].currentSeat.row != 11))
                            {
                                /* No Null pointer, only if not behind ex10 */
                                switch (passengers[index].mainBehavior.target)
                                {
                                    case "RightOverwing1":
                                        // Example: a row-15 passenger targeting RightOverwing1
                                        // moves to 1R only when 10D, 10E and 10F are all occupied;
                                        // a row-7 passenger moves regardless.
                                        if (passengers[index].initialSeat.row < 10 || 
										(!airplane.FindSeat(10, SeatColumnType.D).free 
										 && !airplane.FindSeat(10, SeatColumnType.E).free 
										 && !airplane.FindSeat(10, SeatColumnType.F).free))
                                        {
                                            // Behavior type deserializer
                                            PersonBehaviorType personBehaviorType = new PersonBehaviorType();
                                            personBehaviorType.Name = "ExitPlane";
                                            personBehaviorType.Target = "1R";
                                            passengers[index].SetTrackBehavior(personBehaviorType);
                                        }
                                        break;
                                    case "RightOverwing2":
                                        if (passengers[index].initialSeat.row < 10 
										    || (!airplane.FindSeat(11, SeatColumnType.D).free 
											    && !airplane.FindSeat(11, SeatColumnType.E).free && 
												!airplane.FindSeat(11, SeatColumnType.F).free))
                                        {
                                            // Behavior type deserializer
                                            PersonBehaviorType personBehaviorType = new PersonBehaviorType();
                                            personBehaviorType.Name = "ExitPlane";
                                            personBehaviorType.Target = "1R";
                                            passengers[index].SetTrackBehavior(personBehaviorType);
                                        }
                                        break;
                                    case "LeftOverwing1":
                                        if (passengers[index].initialSeat.row < 10 ||
											(!airplane.FindSeat(10, SeatColumnType.A).free && 
											 !airplane.FindSeat(10, SeatColumnType.B).free && 
											 !airplane.FindSeat(10, SeatColumnType.C).free))
                                        {
                                            // Behavior type deserializer
                                            PersonBehaviorType personBehaviorType = new PersonBehaviorType();
                                            personBehaviorType.Name = "ExitPlane";
                                            personBehaviorType.Target = "1L";
                                            passengers[index].SetTrackBehavior(personBehaviorType);
                                        }
                                        break;
                                    case "LeftOverwing2":
                                        if (passengers[index].initialSeat.row < 10 ||
											(!airplane.FindSeat(11, SeatColumnType.A).free && 
											 !airplane.FindSeat(11, SeatColumnType.B).free && 
											 !airplane.FindSeat(11, SeatColumnType.C).free))
                                        {
                                            // Behavior type deserializer
                                            PersonBehaviorType personBehaviorType = new PersonBehaviorType();
                                            personBehaviorType.Name = "ExitPlane";
                                            personBehaviorType.Target = "1L";
                                            passengers[index].SetTrackBehavior(personBehaviorType);
                                        }
                                        break;
                                }
                            }
					    }
				    }
			    }
                #endregion

                //exit only once
                if (!callToHeadTriggered)
				{
					// Crew reaction, run once. Flight Assistant 1 plays FA13 unless isNonFearful,
					// looks at the user and plays GoLeft, while every other crew member plays
					// GoRight. The subtitle stays empty when subtitles are off.
					callToHeadTriggered = true;

					for (int i = 0; i < crew.Length; i++)
					{
						if (crew[i].name == "Flight Assistant 1")
						{
							if (!isNonFearful)
							{
								string subtitle = string.Empty;
								if (useSubtitles)
								{
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
									{
										subtitle = "Da questa parte!\\nDa questa parte, da questa parte.\\nVenite, venite da questa parte!";
									}
									else
									{
										subtitle = "Come this way!\\nCome this way, come this way.\\nCome, come this way!";
									}
								}
								// Start instructions when user is at ExitPlane
								crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/FA13", subtitle);
							}

							crew[i].lookAtUser = true;
							crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
						}
						else
						{
							crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
						}
					}
				}
			}

			if (!userAtFrontDoorsTriggered)
			{
				// Checked each frame until the user's aisles first include Doors1; the same crew
				// pattern then runs once with clip FA14.
				if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1))
				{
					userAtFrontDoorsTriggered = true;

					for (int i = 0; i < crew.Length; i++)
					{
						if (crew[i].name == "Flight Assistant 1")
						{
							if (!isNonFearful)
							{
								string subtitle = string.Empty;
								if (useSubtitles)
								{
									if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
									{
										subtitle = "Andate in fondo! Sedetevi giù!\\nDa questa parte, andate in fondo, sedetevi giù!";
									}
									else
									{
										subtitle = "Go to the end! Sit down!\\nCome this way, go to the end, sit down!";
									}
								}
								// Start instructions when user is at ExitPlane
								crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/FA14", subtitle);
							}

							crew[i].lookAtUser = true;
							crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
						}
						else
						{
							crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
						}
					}
				}
			}

            // chosenExit == string.Empty is required to grant both last alerts to play after passengers return to the cabin and next life vest inflation
            // This will not play once the user has chosen an exit, so no concurrency happens on sounds with the end wrong one that depends on 
            // the 2DSoundEvent source
            if (userPassenger.chosenExit.Equals(string.Empty))
			{
				//Earlier inflated
				if(userPassenger.hasInflatedLiveVest 
					&& Utils.FloorDistance(userPassenger.transform.position, GameObject.Find("1L").transform.position) > 1.3f
					&& Utils.FloorDistance(userPassenger.transform.position, GameObject.Find("1R").transform.position) >  1.3f)
                {
					// Inflating the vest while more than 1.3 units of floor distance from both 1L
					// and 1R ends the game with EarlyInflateLiveVest.
					stoppedTime = 0;

					gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.EarlyInflateLiveVest);
				}



				// Only check stop time at seats
				if (userPassenger.GetCurrentSeat() != null && userPassenger.currentSeat.row > 0)
				{
					// With a vest, a right-bound side step ends the game at once, side steps,
					// aisle steps and vest taking reset the idle timer, and any other behavior
					// counts as idle.
					if (userPassenger.hasLifeVest)
					{
						if (userPassenger.currentLeafBehavior.Name.Contains("SideStep")
									&& userPassenger.currentLeafBehavior.Target.Contains("Right"))
						{
							stoppedTime = 0;
							noStopAdviceTriggered = false;

							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
						}
						else if (!userPassenger.currentLeafBehavior.Name.Contains("SideStep")
										&& !userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")
										&& !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearLifeVest"))
						{
							// Example: idling 10.5 s logs WastedTimeOnSeat once; reaching 20.1 s
							// ends the game with DrownOnSeats.
							stoppedTime += Time.deltaTime;

							if (stoppedTime > 20.0f)
							{
								stoppedTime = 0;
								noStopAdviceTriggered = false;

								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
							}
							else if (stoppedTime > 10.0f && !noStopAdviceTriggered)
							{
								noStopAdviceTriggered = true;
								EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
							}
						}
						else
						{
							stoppedTime = 0;
							noStopAdviceTriggered = false;
						}
					}
					else //Check forgotten vest
					{
						// Without a vest, idling counts only after 95 s, while no life-vest
						// warning timer is running and the user is not taking a vest. This path
						// logs nothing and ends the game after 20 s.
						if (currentTime.Subtract(initialTime).TotalSeconds > 95f
							&& lifeVestTimer == 0 
							&& !userPassenger.currentLeafBehavior.Name.Contains("TakeAndWearLifeVest"))
						{
							stoppedTime += Time.deltaTime;

							if (stoppedTime > 20.0f)
							{
								stoppedTime = 0;

								gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnSeats);
							}
						}
						else
						{
							stoppedTime = 0;
						}
					}
				}
				// No aisle Doors1 for user
				else
				{
					//doors 1 needed if stop by in evac user aisle will be triggered
					//so we can deactivate boarding and active stop a 1R/1L for users
					if (evacGameUserControls.currentSpeed == 0.0f
						&& !userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1)
						&& !userPassenger.hasLuggage) //luggage as first exit
					{
						// Off the seats (no seat, or row 0), standing still at zero speed outside
						// Doors1 and without luggage counts as idle. It uses the same 10 s log and
						// 20 s limit as the seats but reports aisle errors.
						stoppedTime += Time.deltaTime;

						if (stoppedTime > 20.0f) // 20 s stop
						{
							stoppedTime = 0;
							noStopAdviceTriggered = false;

							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.DrownOnAisle);
						}
						else if (stoppedTime > 10.0f && !noStopAdviceTriggered)
						{
							noStopAdviceTriggered = true;
							EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
						}
					}
					else
					{
						stoppedTime = 0;
						noStopAdviceTriggered = false;
					}
				}
			}
            else // if (userPassenger.chosenExit.Equals(string.Empty))
            {
				// Once the user has chosen an exit, Flight Assistant 1's PlayClip is called with
				// an empty path and subtitle on every frame.
				for (int i = 0; i < crew.Length; i++)
				{
					if (crew[i].name == "Flight Assistant 1")
					{
                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty, string.Empty);
					}
				}

				if (!userPassenger.hasInflatedLiveVest) // to be sure this case is not included
				{
					// The exit object is found by the chosen exit's name. A user whose vest is not
					// inflated and who is more than 2 units past the exit on x ends the game with
					// NoLifeVest. Example: with 1R at x = 4, the user fails at x = 6.1 but not at
					// x = 5.9.
					Transform chosenExit = GameObject.Find(userPassenger.chosenExit).transform;

					/* OwnExit to right */
					if (chosenExit.name.Contains("R"))
					{
						Vector3 userPos = userPassenger.transform.position;
						if (userPos.x > chosenExit.transform.position.x + 2.0f) // to left of dark orange limit
						{
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoLifeVest);
						}
					}
                    /* OwnExit to left */
					if (chosenExit.name.Contains("L"))
					{
						Vector3 userPos = userPassenger.transform.position;
						if (userPos.x < chosenExit.transform.position.x - 2.0f) // to right of dark orange limit
						{
							gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoLifeVest);
						}
					}
				}
			}

			// Raft warning, once per TrySeatingOnRaft spell. Every passenger seated on that raft
			// looks at the user, and the nearest high-quality male by floor distance says GP16
			// through a 3D source added if needed. SitOnRaftBlocking is logged even when no such
			// passenger is found.
			if (userPassenger.currentLeafBehavior.Name == "TrySeatingOnRaft")
			{
				if (!raftAdviceTriggered)
				{
					raftAdviceTriggered = true;

					Transform seats = GameObject.Find(userPassenger.currentLeafBehavior.Target).transform.Find("A320_SlideRaft").Find("Seats");

					Transform currentSeat;
					Person highQualityMale = null;
					float dist = float.MaxValue;

					for (int i = 0; i < seats.childCount; i++)
					{
						currentSeat = seats.GetChild(i);

						if (currentSeat.childCount > 0)
						{
							// Only the first child of an occupied seat transform is taken as its
							// passenger.
							Person currentPassenger = currentSeat.GetChild(0).GetComponent<Person>();
							currentPassenger.lookAtUser = true;

							// Find nearest non-female passenger of high quality
							if (currentPassenger.GetComponent<PassengerPersonalizationManager>().highQuality && !currentPassenger.GetComponent<PassengerPersonalizationManager>().female
								&& Utils.FloorDistance(currentSeat.position, userPassenger.transform.position) < dist)
							{
								highQualityMale = currentPassenger;
								dist = Utils.FloorDistance(currentSeat.position, userPassenger.transform.position);
							}
						}
					}

					if (highQualityMale != null)
					{
						// A source added here gets only spatialBlend and maxDistance at creation;
						// minDistance is set to 3 just below for every chosen speaker.
						if (highQualityMale.GetComponent<TalkingHumanPassenger>() == null)
						{
							/* Add audio source for single use */
							var passengerPrincipalAudioSource = highQualityMale.gameObject.AddComponent<AudioSource>();
							passengerPrincipalAudioSource.spatialBlend = 1;
							passengerPrincipalAudioSource.maxDistance = 15;
							highQualityMale.gameObject.AddComponent<TalkingHumanPassenger>();
						}

						AudioSource audioSource = highQualityMale.GetComponent<AudioSource>();

						/* Null if fearful */
                        if (!SimulationManager.simulationManagerInstance.isNonFearful)
                        {
							audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV6/" + currentLanguage + "/GP16");
						}
						audioSource.minDistance = 3;
						audioSource.loop = false;

						audioSource.Play();

						if (useSubtitles && SubtitleManager.subtitleManagerInstance != null)
						{
							if (subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
							{
								SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non intralciare gli altri! Vieni qui a sederti vicino a noi.");
							}
							else
							{
								SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't slow down the others! Come here and sit down near us.");
							}
						}
					}

					EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(System.DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.SitOnRaftBlocking));
				}
			}
			else
			{
				raftAdviceTriggered = false;
			}
        }

		/* In both cases */
        evacGameUserControls.mustShowInflate = userPassenger.chosenExit != string.Empty || userPassenger.currentAisles.Find(a => a.aisleName == Aisle.AisleName.Doors1) || userPassenger.currentAisles.Find(a => a.aisleName == Aisle.AisleName.WingsTo1);

        //Phase check
        switch (currentOptimizationPhase)
		{
			// Runs on the very first Update. Every passenger with an initial row of 20 or less is
			// hidden, except the four named ones near the user; noAnimDistance becomes 3 and the
			// phase advances.
			case EG6OptimizationPhase.BeforeStarting: //Passengers out of view
				for (int i = 0; i < passengers.Length; i++)
				{
					if (passengers[i].initialSeat.row <= 20 //Not first rows
						&& passengers[i].name != "Passenger 12" //Not near people
						&& passengers[i].name != "Passenger 23"
						&& passengers[i].name != "Passenger redirect"
						&& passengers[i].name != "Passenger nearby")
					{
						Utils.DisableLODGroup(passengerLODGroups[i]);
						passengerLODGroups[i].enabled = false;
					}
				}
				SimulationManager.simulationManagerInstance.noAnimDistance = 3.0f;

				currentOptimizationPhase = EG6OptimizationPhase.DuringFlight;
				break;

			case EG6OptimizationPhase.DuringFlight: //Passengers far from user
				// After 80 s, passengers from rows 15 to 20 are shown again while rows 1 to 14
				// stay hidden. lodBias becomes 1.5 and noAnimDistance 12, or 1.0 and 8 when the
				// stored MobileQuality preference is Low.
				if (currentTime.Subtract(initialTime).TotalSeconds > (80.0))
				{
					for (int i = 0; i < passengers.Length; i++)
					{
						if (passengers[i].initialSeat.row > 14 && passengers[i].initialSeat.row <= 20
							&& passengers[i].name != "Passenger 12" //Not near people
							&& passengers[i].name != "Passenger 23"
							&& passengers[i].name != "Passenger redirect"
							&& passengers[i].name != "Passenger nearby")
						{
							Utils.EnableLODGroup(passengerLODGroups[i]);
							passengerLODGroups[i].enabled = true;
						}
					}
					QualitySettings.lodBias = 1.5f;
					SimulationManager.simulationManagerInstance.noAnimDistance = 12.0f;
					if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low")
					{
						QualitySettings.lodBias = 1.0f;
						SimulationManager.simulationManagerInstance.noAnimDistance = 8.0f;
					}

					currentOptimizationPhase = EG6OptimizationPhase.AfterImpact;
				}
				break;

			case EG6OptimizationPhase.AfterImpact: //Every one behind emergency exits
				//Exit everyone but EE areas

				if (waterActivationTriggered)
				{
					// Applied on every frame of this phase once the water has activated.
					QualitySettings.lodBias = 1.7f;
					SimulationManager.simulationManagerInstance.noAnimDistance = 15.0f;
				}

				// After the call-to-head reaction, an overwing-bound passenger is shown when a
				// point 2 units above their position lies in that side's near-door box, and the
				// phase advances. Until then, any passenger with a chosen exit is hidden on every
				// frame.
				if (callToHeadTriggered)
				{
					for (int i = 0; i < passengers.Length; i++)
					{
						if ((passengers[i].chosenExit.Contains("RightOverwing") && this.nearRightOverwing.Contains(new Vector3(passengers[i].transform.position.x, passengers[i].transform.position.y + 2.0f, passengers[i].transform.position.z)))
						  || (passengers[i].chosenExit.Contains("LeftOverwing") && this.nearLeftOverwing.Contains(new Vector3(passengers[i].transform.position.x, passengers[i].transform.position.y + 2.0f, passengers[i].transform.position.z))))
						{
							if (passengers[i].name != "Passenger 12" //Not near people
							&& passengers[i].name != "Passenger 23"
							&& passengers[i].name != "Passenger redirect"
							&& passengers[i].name != "Passenger nearby")
							{
								Utils.EnableLODGroup(passengerLODGroups[i]);
								passengerLODGroups[i].enabled = true;
							}
						}
					}

					SimulationManager.simulationManagerInstance.noAnimDistance = 15.0f;
					currentOptimizationPhase = EG6OptimizationPhase.AfterCallToHead;
				}
				else
				{
					for (int i = 0; i < passengers.Length; i++)
					{
						if(passengers[i].chosenExit != string.Empty
							&& passengers[i].name != "Passenger 12" //Not near people
							&& passengers[i].name != "Passenger 23"
							&& passengers[i].name != "Passenger redirect"
							&& passengers[i].name != "Passenger nearby")
						{
							Utils.DisableLODGroup(passengerLODGroups[i]);
							passengerLODGroups[i].enabled = false;
						}
					}
				}
				break;

			case EG6OptimizationPhase.AfterCallToHead: //Every one behind emergency doors
				// Change QM states before passengers change theirs
				if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors1))
				{
					// Once the user reaches Doors1, passengers heading for 1L or 1R are shown and
					// the phase advances.
					for (int i = 0; i < passengers.Length; i++)
					{
						if ((passengers[i].chosenExit == "1L" || passengers[i].chosenExit == "1R")
							&& passengers[i].name != "Passenger 12" //Not near people
							&& passengers[i].name != "Passenger 23"
							&& passengers[i].name != "Passenger redirect"
							&& passengers[i].name != "Passenger nearby")
						{
							Utils.EnableLODGroup(passengerLODGroups[i]);
							passengerLODGroups[i].enabled = true;
						}
					}
					currentOptimizationPhase = EG6OptimizationPhase.AtDoors1;
				}
				break;

			case EG6OptimizationPhase.AtDoors1: //Every one evac
				// When the user picks an exit, passengers seated outside rows 10, 11 and 0 are
				// hidden. Overwing passengers on the far side are hidden and those on the chosen
				// side are shown; passengers without a current seat keep their LOD state in the
				// first pass.
				if (userPassenger.chosenExit != string.Empty)
				{
					for (int i = 0; i < passengers.Length; i++)
					{
						if (passengers[i].currentSeat != null)
						{
							int currRow = passengers[i].currentSeat.row;
							if (currRow != 10 && currRow != 11 && currRow != 0 //for user to stop determination
								&& passengers[i].name != "Passenger 12" //Not near people
								&& passengers[i].name != "Passenger 23"
								&& passengers[i].name != "Passenger redirect"
								&& passengers[i].name != "Passenger nearby")
							{
								Utils.DisableLODGroup(passengerLODGroups[i]);
								passengerLODGroups[i].enabled = false;
							}
						}
					}
					if (userPassenger.chosenExit.Equals("1L"))
					{
						for (int i = 0; i < passengers.Length; i++)
						{
							if (passengers[i].chosenExit.Contains("RightOverwing"))
							{
								if (passengers[i].name != "Passenger 12" //Not near people
								&& passengers[i].name != "Passenger 23"
								&& passengers[i].name != "Passenger redirect"
								&& passengers[i].name != "Passenger nearby")
								{
									Utils.DisableLODGroup(passengerLODGroups[i]);
									passengerLODGroups[i].enabled = false;
								}
							}
							else if (passengers[i].chosenExit.Contains("LeftOverwing") 
								&& passengers[i].name != "Passenger 12" //Not near people
								&& passengers[i].name != "Passenger 23"
								&& passengers[i].name != "Passenger redirect"
								&& passengers[i].name != "Passenger nearby")
							{
								Utils.EnableLODGroup(passengerLODGroups[i]);
								passengerLODGroups[i].enabled = true;
							}
						}
					}
					else if (userPassenger.chosenExit.Equals("1R"))
					{
						for (int i = 0; i < passengers.Length; i++)
						{
							if (passengers[i].chosenExit.Contains("LeftOverwing"))
							{
								if (passengers[i].name != "Passenger 12" //Not near people
								&& passengers[i].name != "Passenger 23"
								&& passengers[i].name != "Passenger redirect"
								&& passengers[i].name != "Passenger nearby")
								{
									Utils.DisableLODGroup(passengerLODGroups[i]);
									passengerLODGroups[i].enabled = false;
								}
							}
							else if (passengers[i].chosenExit.Contains("RightOverwing") 
								&& passengers[i].name != "Passenger 12" //Not near people
								&& passengers[i].name != "Passenger 23"
								&& passengers[i].name != "Passenger redirect"
								&& passengers[i].name != "Passenger nearby")
							{
								Utils.EnableLODGroup(passengerLODGroups[i]);
								passengerLODGroups[i].enabled = true;
							}
						}
					}
					// Seat LODs are then switched off for rows 1 to 9, named with zero padding
					// such as A320_Seats_05, and for rows 13 to 27; rows 10, 11 and 12 keep
					// theirs.
					Transform leftSeats = GameObject.Find("Left").GetComponent<Transform>();
					Transform rightSeats = GameObject.Find("Right").GetComponent<Transform>();

					for (int i = 1; i < 28; i++)
					{
						/* Except 10 and 11 and 00 */
						if (i < 10)
						{
							Utils.DisableLODGroup(leftSeats.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
							leftSeats.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
							Utils.DisableLODGroup(rightSeats.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
							rightSeats.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
						}
						else if (i > 12)
						{
							Utils.DisableLODGroup(leftSeats.Find("A320_Seats_" + i).GetComponent<LODGroup>());
							leftSeats.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
							Utils.DisableLODGroup(rightSeats.Find("A320_Seats_" + i).GetComponent<LODGroup>());
							rightSeats.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
						}
					}
					// Restores the 2D source volume once the user has left; the following
					// AfterExit phase does nothing further.
					twoDSoundAudioSource.volume = 1;

					currentOptimizationPhase = EG6OptimizationPhase.AfterExit;
				}
				break;

			case EG6OptimizationPhase.AfterExit:
				break;
		}
	}

	/// <summary>
	/// After the base rewind, NoSeatBelt sets the clock to 40 s, 5 s before the seat-belt window at
	/// 45 s. NoBrace sets it to 58 s, 12 s before the brace window at 70 s. Other causes leave
	/// currentTime to the base method.
	/// </summary>
	public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause)
	{
		base.BackInTime(gameOverCause);

		switch (gameOverCause)
		{
			case EvacGameErrorManager.FatalErrorCause.NoSeatBelt:
				currentTime = initialTime.AddSeconds(40.0f);
				break;
			case EvacGameErrorManager.FatalErrorCause.NoBrace:
				currentTime = initialTime.AddSeconds(58.0f);
				break;
			default:
				break;
		}
	}
}
