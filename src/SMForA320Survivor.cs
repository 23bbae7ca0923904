/*
 * Runs a timed crash-landing evacuation level. Simulation seconds since initialTime gate a
 * scripted sequence: explosion, broken windows, oxygen masks, crash and impact. Each step comes
 * with fatal checks, and after impact the rules switch to per-frame checks, first inside the cabin
 * and then outside once the user has a chosen exit. Update clamps currentTime to currentMaxTime
 * and raises that cap only when the user leaves the seat and later reaches the wing-area collider,
 * so the script cannot run ahead of the user. Frame timers measured in real frame time raise game
 * overs through gameOverManager, and BackInTime rewinds currentTime and repositions the user
 * according to the cause. Start must run before Update, because it looks up the nearby passenger,
 * wing collider and door that Update reads every frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using MelmevelEnums;
using Schemas;

/// <summary>
/// Many members used here come from SimulationManagerForEvacGame: passengers, userPassenger,
/// currentTime, initialTime, oxygenMaskList, smokeSources, unsafeAreaColliders and gameOverManager.
/// This class adds only the level's timing and rules.
/// </summary>
public class SMForA320Survivor : SimulationManagerForEvacGame {
    /// <summary>
    /// Played on the first frame past 20 s of simulation time and stopped past 48 s.
    /// </summary>
    public ExplosionManager explosionManager;
    /// <summary>
    /// These flags latch one-shot events so each fires only on the first qualifying frame. Of
    /// these, BackInTime clears only a320CrashTriggered.
    /// </summary>
    private bool explosionTriggered;
    private bool brokenWindowTriggered;
    private bool initialAdviceTriggered;
    private bool a320CrashTriggered;
    private bool luggageAdviceTriggered;
    private bool postExitEventsTriggered;
    
    private bool callToBackTriggered;
    
    private float luggageTimer;
    private float goingTowardsBackTimer;
    /// <summary>
    /// Seconds of real frame time the user has spent not progressing. The seated check uses it
    /// (warn at 15, die at 25) and so does the aisle check (warn at 10, die at 20). Every game-over
    /// path that zeroes it also re-arms the warning.
    /// </summary>
    private float stoppedTime;
    private bool noStopAdviceTriggered;
    private bool userAtFrontDoorsTriggered;
    /// <summary>
    /// Upper bound for currentTime. Update clamps to it every frame and raises it in two steps as
    /// the user progresses.
    /// </summary>
    private DateTime currentMaxTime;
    /// <summary>
    /// Seconds the user has stayed upright inside the smoke bounds; past 7 the user dies. It is
    /// public, but Update zeroes it on every seated frame.
    /// </summary>
    public float smokeTimer;
    private bool afterImpactSettingsTriggered;
    private bool openedWrongExitTriggered;
    /// <summary>
    /// Its wasTriggeredByUser flag unlocks the final time cap.
    /// </summary>
    private CallToHeadCollider nearWingsCTHCollider;
    /// <summary>
    /// Last passenger whose name contains "nearby". It voices the life-vest warning, and its
    /// lookAtUser flag keeps that warning from repeating.
    /// </summary>
    private Passenger nearbyPassenger;
    /// <summary>
    /// Seconds spent in any Idle behavior after the user has chosen an exit; past 40 the user dies.
    /// </summary>
    private float unsafeAreaTime;
    /// <summary>
    /// Cached from smokeSources[2] on the first post-impact frame. Its world bounds define the
    /// smoke zone for the user and all passengers.
    /// </summary>
    private Collider smokeCollider;
    private Collider fireCollider;
    private Smoke[] cabinSmoke;
    private Fire[] cabinFire;
    private bool userAtDoor4Triggered;
    /// <summary>
    /// Latches true once the user's behavior name contains "Jump". It selects which hazard
    /// colliders apply and which respawn point BackInTime uses.
    /// </summary>
    private bool jumpedFromSlide;
    private bool maskAnimDisabled;
    /// <summary>
    /// The center overwing door that must not be opened from the seat; found by name in Start.
    /// </summary>
    private Door rightOverwingDoorTwo;
    /// <summary>
    /// Checked only before the slide jump; any collider reporting userIsIn kills the user with
    /// FallFromWings.
    /// </summary>
    public RedirectCollider[] wingColliders;
    /// <summary>
    /// Once the user has chosen an exit, children of these that are farther than 5 from the user
    /// controls are destroyed.
    /// </summary>
    public Transform[] insideAudioSourcesParents;
    /// <summary>
    /// Deactivated on every frame of the 56–60 s impact window.
    /// </summary>
    public GameObject[] objectToHideAtImpact;

    protected override void Awake() {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start() {
        // base.Start runs first so the inherited passenger list and references are ready before
        // the scans below.
        base.Start();
        EvacGameLogger.loggerInstance.levelName = "CrashLanding";
        EvacGameLogger.loggerInstance.levelNum = 4;

        // Every passenger is scanned. If several names contain "nearby", each match gets the
        // components but the field keeps the last one.
        for (int i = 0; i < passengers.Length; i++) {
            if (passengers[i].name.Contains("nearby")) {
                nearbyPassenger = passengers[i];
                AudioSource source = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                // Full 3D sound, audible from 2 to 15 units, so the warning seems to come from
                // this passenger.
                source.spatialBlend = 1f;
                source.maxDistance = 15;
                source.spread = 90;
                source.minDistance = 2;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }

        // Update dereferences both fields every frame, so objects with these exact names must be
        // in the scene.
        nearWingsCTHCollider = GameObject.Find("NearWingsCTHCollider").GetComponent<CallToHeadCollider>();
        rightOverwingDoorTwo = GameObject.Find("RightOverwing2").GetComponent<Door>();

        stoppedTime = 0;
        goingTowardsBackTimer = 0;
        smokeTimer = 0f;
        unsafeAreaTime = 0f;
        // Initial cap; Update moves it ten seconds later once the user leaves the seat.
        currentMaxTime = new DateTime(2014, 6, 1, 21, 1, 5);
        initialAdviceTriggered = false;
        afterImpactSettingsTriggered = false;
        postExitEventsTriggered = false;
        userAtDoor4Triggered = false;
        jumpedFromSlide = false;

        cabinFire = new Fire[16];
        cabinSmoke = new Smoke[12];
        // Object names are 1-based and the arrays are 0-based, so CabinFire1 fills slot 0. Sixteen
        // fire names and twelve smoke names are probed, and any name not found leaves a null slot.
        for (int i = 1; i <= cabinFire.Length; i++) {
            if (GameObject.Find("CabinFire" + i)) {
                cabinFire[i - 1] = GameObject.Find("CabinFire" + i).GetComponent<Fire>();
            }
        }
        for (int i = 1; i <= cabinSmoke.Length; i++) {
            if (GameObject.Find("CabinSmoke" + i)) {
                cabinSmoke[i-1] = GameObject.Find("CabinSmoke" + i).GetComponent<Smoke>();
            }
        }

        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Holds LOD bias at zero for 1.5 s, then starts the screen fade. Half a second later it sets a
    /// working bias and lowers the base manager's noAnimDistance to 4.
    /// </summary>
    IEnumerator FadeIn() {
        QualitySettings.lodBias = 0;
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeIn(3);
        yield return new WaitForSeconds(.5f);
        QualitySettings.lodBias = .55f;
        // Only the saved value "Low" gets the smaller bias; any other value, or no saved
        // preference, keeps 0.55.
        if (PlayerPrefs.GetString("MobileQuality", String.Empty) == "Low") {
            QualitySettings.lodBias = .45f;
        }
        SimulationManager.simulationManagerInstance.noAnimDistance = 4;
    }

    /// <summary>
    /// Each frame, the time cap is applied first, then the scripted timeline runs while the clock
    /// moves forward. Past 60 s the code branches on whether the user has a chosen exit and still
    /// holds a seat.
    /// </summary>
    protected override void Update() {

        // lock simulation time until the user has left the seat and reached the area near the wing exits
        base.Update();

        // greahter timespan means before. lower timespan means after.
        TimeSpan maxSimTimeSpan;
        // Final unlock: once the wing-area collider has seen the user, the cap moves to a later
        // fixed value. The span is negative only while the cap is still below that value, so this
        // block acts once. currentTime is moved to the old cap before the cap is raised.
        if (nearWingsCTHCollider.wasTriggeredByUser) {
            maxSimTimeSpan = currentMaxTime.Subtract(new DateTime(2014, 6, 2, 0, 0, 0));
            if (maxSimTimeSpan.TotalSeconds < 0) {
                currentTime = currentMaxTime;
                currentMaxTime = new DateTime(2014, 6, 2, 0, 0, 0);
            }
        } else {
            // First unlock, after the user leaves the seat. At the initial cap the span is -10 s,
            // so currentTime is set to that cap and the cap advances ten seconds. On later frames
            // the span is 0 and nothing changes.
            if (userPassenger.currentSeat == null) {
                maxSimTimeSpan = currentMaxTime.Subtract(new DateTime(2014, 6, 1, 21, 1, 15));
                if (maxSimTimeSpan.TotalSeconds < 0) {
                    currentTime = currentMaxTime;
                    currentMaxTime = new DateTime(2014, 6, 1, 21, 1, 15);
                }
            }
        }
        // If currentTime has passed the cap it is held there, which freezes every time-gated check
        // below until the user advances.
        TimeSpan simTimeSpan = currentTime.Subtract(currentMaxTime);
        if (simTimeSpan.TotalSeconds > 0) {
            currentTime = currentMaxTime;
        }
        
        // All thresholds below are simulation seconds since initialTime, so they stop while the
        // clamp holds time.
        double totalSecondsFromStart = currentTime.Subtract(initialTime).TotalSeconds;
        // Nothing in the script runs while the simulation clock is stopped or negative.
        if (simulationClockSpeed > 0) {
            // trigger explosion sound after 20s.
            if (!explosionTriggered && totalSecondsFromStart > 20) {
                explosionManager.Play();
                explosionTriggered = true;
            }

            // The broken window meshes appear 1.5 s after the explosion sound starts.
            if (!brokenWindowTriggered && totalSecondsFromStart > 21.5) {
                GameObject.Find("BrokenWindow1").GetComponent<MeshRenderer>().enabled = true;
                GameObject.Find("BrokenWindow2").GetComponent<MeshRenderer>().enabled = true;
                brokenWindowTriggered = true;
            }

            // trigger masks after explosion
            if (totalSecondsFromStart > 23 && totalSecondsFromStart < 23.5) {
                // TriggerMasks fires once through the inherited masksTriggered flag, even though
                // this window spans several frames.
                if (!masksTriggered) {
                    TriggerMasks();
                    maskAnimDisabled = false;
                }

                // At -180° per second over the 0.5 s window, each compartment door turns about
                // 90°. The exact angle depends on how many frames fall inside the window.
                foreach (Transform t in omDoors) {
                    t.Rotate(-90 * Time.deltaTime * 2, 0, 0, Space.Self);
                }
            }


            // show the gui after explosion has finished
            if (totalSecondsFromStart > 23 && !evacGameUserControls.showGUI) {
                evacGameUserControls.showGUI = true;
            }

            // if user has not taken the oxygen mask between 33s and 38s, she dies (No oxygen mask)
            if (totalSecondsFromStart > 33 && totalSecondsFromStart < 38 &&
                userPassenger.oxygenMask == null && !userPassenger.currentLeafBehavior.Name.Contains(
                "TakeAndWearOxygenMask")) {
                // A behavior named TakeAndWearOxygenMask that is still in progress counts as
                // having the mask, so the user is not killed mid-animation. BackInTime rewinds
                // this cause to 24 s.
                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoOxygenMask);
            }

            // if user doesnt have seatbelt fastened between 44s and 48s, she dies (No Seat Belt)
            if (totalSecondsFromStart > 44 && totalSecondsFromStart < 48 && !userPassenger.hasSeatBeltFastened) {
                // Checked every frame of the window. BackInTime rewinds this cause to 40 s, four
                // seconds before the window opens.
                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoSeatBelt);
            }

            // explosion sound stopped after 48s
            if (explosionTriggered && totalSecondsFromStart > 48) {
                // explosionTriggered is never cleared, so Stop is called on every frame past 48 s.
                explosionManager.Stop();
            }

            // triggering animator parameter for A320 Crashing
            if (!a320CrashTriggered && totalSecondsFromStart > 56) {
                // The flag is set before the animators so the crash plays once. BackInTime for
                // NoBrace clears it and resets the animators so the crash can replay.
                a320CrashTriggered = true;
                GameObject.Find("Sez_A").GetComponent<Animator>().SetBool("Crashed", true);
                GameObject.Find("Engine_L").GetComponent<Animator>().SetBool("Crashed", true);
                GameObject.Find("Engine_R").GetComponent<Animator>().SetBool("Crashed", true);
            }

            // shake the camera between 56s and 60s and check brace of the user
            if (totalSecondsFromStart > 56 && totalSecondsFromStart < 60) {
                // The shake is weaker when isNonFearful is set.
                ShakeCamera.instance.Intensity = (!isNonFearful)? 0.7f:0.2f;
                
                for (int i = 0; i < objectToHideAtImpact.Length; i++) {
                    objectToHideAtImpact[i].SetActive(false);
                }
                
                // user dies if not braced or not fastened seatBelt
                if (!userPassenger.isBracing || !userPassenger.hasSeatBeltFastened) {
                    // Either missing brace or an unfastened belt reports the NoBrace cause, even
                    // when only the belt is missing.
                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.NoBrace);
                }
            }

            if (totalSecondsFromStart > 60) {
                
                // One-time post-impact setup. It turns on injury visuals unless isNonFearful and
                // raises LOD bias (0.7, or 0.6 on Low). It also widens noAnimDistance to 7, stops
                // the shake, extends camera far clip planes and switches on the emergency lights.
                if (!afterImpactSettingsTriggered) {
                    
                    if(!isNonFearful) {
                        PassengerPersonalizationManager.globalEnableHurt = true;
                    }
                    
                    QualitySettings.lodBias = 0.7f;
                    if (PlayerPrefs.GetString("MobileQuality", String.Empty) == "Low") {
                        QualitySettings.lodBias = .6f;
                    }
                    SimulationManager.simulationManagerInstance.noAnimDistance = 7;
                    ShakeCamera.instance.Intensity = 0f;
                    // FindObjectsOfType returns only active cameras, so cameras on inactive
                    // objects keep their own far clip plane.
                    Camera[] cameras = FindObjectsOfType<Camera>();
                    foreach (Camera cam in cameras) {
                        cam.farClipPlane = 20000;
                    }
                    
                    GameObject.Find("A320_Lights").GetComponent<EmergencyLightManager>().On();
                    afterImpactSettingsTriggered = true;
                }
                
                // Cached on the first frame past 60 s; smokeSources must hold at least three
                // entries.
                if (smokeCollider == null) {
                    smokeCollider = smokeSources[2].GetComponent<Collider>();
                }

                Bounds boundsToUse = smokeCollider.bounds;

                // set all passengers to bent down if they walk into the smoke, but alive!
                PersonBehaviorType newBehavior;
                // Each living passenger is tested at a point 2 units above its position. Walking
                // on the aisle into the smoke switches it to the bent-down exit, and leaving the
                // smoke while bent switches it back. Both switches keep the main target. Example:
                // a passenger at y 0 is tested at y 2.
                for (int i = 0; i < passengers.Length; i++) {
                    if (passengers[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead) {
                        Vector3 passengerPos = passengers[i].transform.position;
                        if (passengers[i].currentLeafBehavior.Name == "MoveOnAisle" && boundsToUse.Contains(new Vector3(passengerPos.x, passengerPos.y + 2, passengerPos.z))) {
                            newBehavior = new PersonBehaviorType();
                            newBehavior.Name = "ExitPlane_BentDown";
                            newBehavior.Target = passengers[i].mainBehavior.target;
                            passengers[i].SetTrackBehavior(newBehavior);
                        } else if (passengers[i].currentLeafBehavior.Name == "MoveOnAisleBentDown" && !boundsToUse.Contains(new Vector3(passengerPos.x, passengerPos.y + 2, passengerPos.z))) {
                            newBehavior = new PersonBehaviorType();
                            newBehavior.Name = "ExitPlane";
                            newBehavior.Target = passengers[i].mainBehavior.target;
                            passengers[i].SetTrackBehavior(newBehavior);
                        }
                    }
                }

                // While chosenExit is empty the in-cabin rules apply. Once it holds any value, the
                // outside rules in the last branch run instead.
                if (userPassenger.chosenExit.Equals(String.Empty)) { // user is at the back
                    
                    // A null seat or a row-0 seat falls through to the aisle rules below.
                    if (userPassenger.GetCurrentSeat() != null && userPassenger.GetCurrentSeat().row != 0) { // show exit behaviors at back of user's current seat
                        // On every seated frame, CanDetach is called on each mask not marked free.
                        foreach (OxygenMask om in oxygenMaskList) {
                            if (!om.free) {
                                om.CanDetach();
                            }
                        }
                        // The seated stop timer counts only after 61 s and while the user is not
                        // stepping into the aisle. Standing up, unfastening and unbracing pause it
                        // without resetting it. The warning comes after 15 s of accumulated frame
                        // time and the game over after 25.
                        if (!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle") && totalSecondsFromStart > 61) { // after stepping in the aisle, you can go 
                            if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") &&
                                !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") &&
                                !userPassenger.currentLeafBehavior.Name.Contains("Unbrace")) {
                                stoppedTime += Time.deltaTime;
                            }
                            if (stoppedTime > 25) {
                                // The timer and warning latch are cleared before the game over so
                                // the retry starts from zero.
                                stoppedTime = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnSeats);
                            } else if (stoppedTime > 15 && !noStopAdviceTriggered) {
                                noStopAdviceTriggered = true;
                                AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                audioSource.loop = false;
                                // The clip path is built from currentLanguage, so each language
                                // needs its own GPStop clip under this folder.
                                audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                audioSource.volume = 1.0f;
                                audioSource.Play();

                                if (useSubtitles && SubtitleManager.subtitleManagerInstance) {
                                    if (subtitleLanguage == MelmevelSupportedLanguages.Italiano) {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                    } else {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                    }
                                }
                                // Logged as a non-fatal error once per warning, because
                                // noStopAdviceTriggered gates this branch.
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
                            }
                        } else {
                            // Stepping into the aisle, or any frame before 61 s, resets the count
                            // and re-arms the warning.
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }

                        // Opening the center overwing door while seated is fatal.
                        // openedWrongExitTriggered blocks repeated game overs while the door keeps
                        // opening and clears once it stops, so a later attempt is caught again.
                        if (rightOverwingDoorTwo.opening && !openedWrongExitTriggered) {
                            //User tried to open the center exit, wrong exit
                            stoppedTime = 0f;
                            openedWrongExitTriggered = true;
                            gameOverManager.openedDoor = rightOverwingDoorTwo;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FireDoor);
                        } else if (!rightOverwingDoorTwo.opening) {
                            openedWrongExitTriggered = false;
                        }

                        // if user is messing around with LV, non fearful guy warns her
                        if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest")) {
                            // lookAtUser doubles as a once-only latch. The warning plays on the
                            // first life-vest frame, and leaving every life-vest behavior clears
                            // the latch so a later attempt warns again.
                            if (!nearbyPassenger.lookAtUser) {
                                AudioSource audioSource = nearbyPassenger.GetComponent<AudioSource>();
                                audioSource.loop = false;
                                audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
                                audioSource.volume = 1.0f;
                                audioSource.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance) {
                                    if (subtitleLanguage == MelmevelSupportedLanguages.Italiano) {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non perdere tempo con il giubbotto di salvataggio!\\nNon siamo sull'acqua!");
                                    } else {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't waste time with the life vest! We are not on water!");
                                    }
                                }
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.LifeVestNoWater));
                                nearbyPassenger.lookAtUser = true;
                            }
                        } else {
                            nearbyPassenger.lookAtUser = false;
                        }

                        // Smoke exposure never accumulates while the user is seated.
                        smokeTimer = 0f;
                    } else { // show exit behaviors near the back but not in the exits

                        // if user takes the luggage, she is told to leave it
                        if (userPassenger.hasLuggage && !luggageAdviceTriggered) {

                            luggageAdviceTriggered = true;
                            AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            audioSource.loop = false;
                            audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
                            audioSource.volume = 1.0f;
                            audioSource.Play();
                            if (useSubtitles && SubtitleManager.subtitleManagerInstance) {
                                if (subtitleLanguage == MelmevelSupportedLanguages.Italiano) {
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
                                } else {
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
                                }
                            }
                            luggageTimer = 0;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
                        }
                        // Dropping the luggage resets the count but leaves the latch set. Picking
                        // it up again resumes counting without a new warning.
                        if (luggageAdviceTriggered && !userPassenger.hasLuggage) {
                            AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            audioSource.loop = false;
                            luggageTimer = 0;
                        }
                        // after 7 seconds with the luggage, user dies
                        if (luggageAdviceTriggered && userPassenger.hasLuggage) {
                            // Example: carrying the luggage at 60 frames per second, the timer
                            // passes 7 after about 420 frames.
                            luggageTimer += Time.deltaTime;
                            if (luggageTimer > 7) {
                                AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                audioSource.loop = false;
                                luggageAdviceTriggered = false;
                                luggageTimer = 0f;
                                stoppedTime = 0;
                                smokeTimer = 0f;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.KeepLuggage);
                            }
                        }
                        
                        // if user is going from outpoint to aisle
                        Vector3 userPosition = userPassenger.myTransform.position;
                        // Inside the band z 2 to 3.3 with x above -1, the offered exits follow the
                        // user's yaw. Every yaw from 0 to 360 matches exactly one case. Within 30°
                        // of 0 or 180 both overwing doors are offered, 210 to 330 gives only
                        // LeftOverwing2, and 30 to 150 only RightOverwing2. Example: yaw 270 gives
                        // only the left door.
                        if (userPosition.z > 2 && userPosition.z < 3.3 && userPosition.x > -1) {
                            float userYaw = userPassenger.myTransform.rotation.eulerAngles.y;
                            if (userYaw > 330 || userYaw < 30
                                || (userYaw > 150 && userYaw < 210)) {
                                PersonBehaviorType exitBehavior = new PersonBehaviorType();
                                exitBehavior.Name = "ReachAndExitDoorOnWings";
                                exitBehavior.Target = "LeftOverwing2";
                                userPassenger.behaviorsToAdd.Add(exitBehavior);
                                exitBehavior = new PersonBehaviorType();
                                exitBehavior.Name = "ReachAndForceOpenDoorOnWings";
                                exitBehavior.Target = "RightOverwing2";
                                userPassenger.behaviorsToAdd.Add(exitBehavior);
                            }
                            if (userYaw >= 210 && userYaw <= 330) {
                                PersonBehaviorType exitBehavior = new PersonBehaviorType();
                                exitBehavior.Name = "ReachAndExitDoorOnWings";
                                exitBehavior.Target = "LeftOverwing2";
                                userPassenger.behaviorsToAdd.Add(exitBehavior);
                            }
                            if (userYaw >= 30 && userYaw <= 150) {
                                PersonBehaviorType exitBehavior = new PersonBehaviorType();
                                exitBehavior.Name = "ReachAndForceOpenDoorOnWings";
                                exitBehavior.Target = "RightOverwing2";
                                userPassenger.behaviorsToAdd.Add(exitBehavior);
                            }
                        } else {
                            // Leaving the band removes every offered behavior.
                            userPassenger.behaviorsToAdd.Clear();
                        }

                        // if user is going towards the back of the plane
                        Vector3 userPos = userPassenger.transform.position;
                        // Passing z 5.9 toward the back is fatal. BackInTime for BurstOnAisle
                        // moves the user to LeftOverwing1's aisle point when z is beyond 5.
                        if (userPos.z > 5.9f) {
                            stoppedTime = 0f;
                            smokeTimer = 0f;
                            goingTowardsBackTimer = 0f;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                        }

                        Vector3 userPosFront = userPassenger.transform.position;
                        // Passing z -5.5 toward the front ends with LongInsideSmoke. BackInTime
                        // for that cause respawns the user at AisleRespawnPlace and rewinds to 65
                        // s.
                        if (userPosFront.z < -5.5f) {
                            stoppedTime = 0f;
                            smokeTimer = 0f;
                            goingTowardsBackTimer = 0f;
                            noStopAdviceTriggered = false;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.LongInsideSmoke);
                        }

                        
                        

                        // if user is in front of rear exits and front part, she should bend down!!!
                        if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") && !userPassenger.currentLeafBehavior.Name.Contains("Exit")
                            && !userPassenger.isBentDown && !userPassenger.hasLuggage && !userPassenger.currentLeafBehavior.Name.Contains("Luggage")) {
                            Vector3 userPosi = userPassenger.transform.position;
                            // Only upright users who are not exiting and carry no luggage are
                            // tested, at the same +2 point used for passengers. Any excluded frame
                            // or any frame outside the bounds zeroes the timer, so the 7 s of
                            // exposure must be continuous.
                            if (boundsToUse.Contains(new Vector3(userPosi.x, userPassenger.transform.position.y + 2, userPassenger.transform.position.z))) {
                                smokeTimer += Time.deltaTime;
                                if (smokeTimer > 7) {
                                    gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.InsideSmoke);
                                    stoppedTime = 0f;
                                    smokeTimer = 0f;
                                    goingTowardsBackTimer = 0f;
                                }
                            } else {
                                smokeTimer = 0;
                            }
                        } else {
                            smokeTimer = 0;
                        }


                     // if user is not moving in the aisle for more than 20 seconds, she should be dead
                        if (evacGameUserControls.currentSpeed == 0 && !userPassenger.hasLuggage &&
                            !userPassenger.currentLeafBehavior.Name.Contains("Bend") &&
                            !userPassenger.currentLeafBehavior.Name.Contains("Exit"))
                            {
                            // A zero currentSpeed from the user controls counts as stopped, except
                            // while carrying luggage (covered by the luggage timer) or in a bend
                            // or exit behavior. The warning comes after 10 s and the game over
                            // after 20, both stricter than the seated limits.
                            stoppedTime += Time.deltaTime;
                            if (stoppedTime > 20f) {
                                stoppedTime = 0f;
                                smokeTimer = 0f;
                                goingTowardsBackTimer = 0f;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.BurstOnAisle);
                            } else if (stoppedTime > 10 && !noStopAdviceTriggered) {
                                noStopAdviceTriggered = true;
                                AudioSource audioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                audioSource.loop = false;
                                audioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                audioSource.volume = 1.0f;
                                audioSource.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance) {
                                    if (subtitleLanguage == MelmevelSupportedLanguages.Italiano) {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                    } else {
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                    }
                                }
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
                            }
                        } else {
                            // Any movement resets the count and re-arms the warning.
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                    }
                } else { // user is at the front of the plane

                    // One-time setup for the outside view. It sets a long animation distance and a
                    // high LOD bias (10, or 5 on Low), removes distant cabin audio, and freezes
                    // dead or knocked-out passengers and far cabin meshes.
                    if (!postExitEventsTriggered) {
                        SimulationManager.simulationManagerInstance.noAnimDistance = 70;
                        QualitySettings.lodBias = 10;
                        if (PlayerPrefs.GetString("MobileQuality", String.Empty) == "Low") {
                            QualitySettings.lodBias = 5;
                        }

                        // Children whose Utils.FloorDistance to the user controls exceeds 5 are
                        // destroyed. Destroy takes effect at the end of the frame, so childCount
                        // and the indices stay stable during this loop.
                        for (int i = 0; i < insideAudioSourcesParents.Length; i++) {
                            if (insideAudioSourcesParents[i]) {
                                for (int j = 0; j < insideAudioSourcesParents[i].childCount; j++) {
                                    Transform childT = insideAudioSourcesParents[i].GetChild(j);
                                    if (childT && Utils.FloorDistance(childT.position, evacGameUserControls.transform.position) > 5f)
                                        Destroy(childT.gameObject);
                                }
                            }
                        }

                        // Dead and IdleKO passengers both become Idle with a Dead health
                        // condition. Their LOD switching and animator are turned off so they no
                        // longer animate.
                        for (int i = 0; i < passengers.Length; i++) {
                            if (passengers[i].currentLeafBehavior.HealthCondition == HealthConditionType.Dead) {
                                newBehavior = new PersonBehaviorType();
                                newBehavior.Name = "Idle";
                                newBehavior.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(newBehavior);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            } else if (passengers[i].currentLeafBehavior.Name.Contains("IdleKO")) {
                                newBehavior = new PersonBehaviorType();
                                newBehavior.Name = "Idle";
                                newBehavior.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(newBehavior);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                        }

                        Transform externalSeatsLeft = GameObject.Find("Left").GetComponent<Transform>();
                        Transform externalSeatsRight = GameObject.Find("Right").GetComponent<Transform>();
                        // i runs from 8 to 27 but acts only on 8 and on 13 to 27; 9 to 12 are
                        // skipped. Row 8 needs a leading zero, as in A320_Seats_08, while 13 gives
                        // A320_Seats_13.
                        for (int i = 8; i < 28; i++) {
                            if (i < 9) {
                                Utils.DisableLODGroup(externalSeatsLeft.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                                externalSeatsLeft.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;

                                Utils.DisableLODGroup(externalSeatsRight.Find("A320_Seats_0" + i).GetComponent<LODGroup>());
                                externalSeatsRight.Find("A320_Seats_0" + i).GetComponent<LODGroup>().enabled = false;
                            } else if (i > 12) {
                                Utils.DisableLODGroup(externalSeatsLeft.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                                externalSeatsLeft.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                                Utils.DisableLODGroup(externalSeatsRight.Find("A320_Seats_" + i).GetComponent<LODGroup>());
                                externalSeatsRight.Find("A320_Seats_" + i).GetComponent<LODGroup>().enabled = false;
                            }
                        }

                        // Masks whose names contain NoDisable keep their LOD group.
                        foreach(OxygenMask om in oxygenMaskList) {
                            if (!om.name.Contains("NoDisable")) {
                                Utils.DisableLODGroup(om.GetComponent<LODGroup>());
                                om.GetComponent<LODGroup>().enabled = false;
                            }
                        }

                        postExitEventsTriggered = true;
                    }

                    // Once set it stays true for the rest of the run, since only Start clears it.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Jump")) {
                        jumpedFromSlide = true;
                    }

                    if (!jumpedFromSlide) {
                        // check collision with invisible overwing cat2 and dies
                        for (int i = 0; i < wingColliders.Length; i++) {
                            // Before the slide jump any wing collider is fatal. After the jump,
                            // the base manager's unsafe-area colliders apply instead.
                            if (wingColliders[i].userIsIn) {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.FallFromWings);
                            }
                        }
                    } else {
                        for (int i = 0; i < unsafeAreaColliders.Length; i++) {
                            if (unsafeAreaColliders[i].userIsIn) {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
                            }
                        }
                    }

                    // if user stays idle near the plane for too long, she dies
                    if (userPassenger.currentLeafBehavior.Name.Contains("Idle")) {
                        // The timer grows on every Idle frame in this phase and is zeroed only
                        // when one of these game overs is raised, so idle spells add up. Example:
                        // three idle spells of 15 s reach 45 s and end the run.
                        unsafeAreaTime += Time.deltaTime;
                        if (unsafeAreaTime > 40) {
                            unsafeAreaTime = 0f;
                            gameOverManager.GameOver(EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Calls the base rewind first, then overrides currentTime, and for some causes the user's
    /// position. Each cause resumes at a point before the check that failed. Causes not listed keep
    /// whatever time the base left.
    /// </summary>
    public override void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause) {
        base.BackInTime(gameOverCause);
        switch (gameOverCause) {
            case EvacGameErrorManager.FatalErrorCause.NoBrace:
                a320CrashTriggered = false;
                GameObject.Find("Sez_A").GetComponent<Animator>().SetBool("Crashed", false);
                GameObject.Find("Engine_L").GetComponent<Animator>().SetBool("Crashed", false);
                GameObject.Find("Engine_R").GetComponent<Animator>().SetBool("Crashed", false);
                // 48 s is after the explosion sound stops and 8 s before the crash re-triggers at
                // 56 s, which leaves time to brace.
                currentTime = initialTime.AddSeconds(48);
                break;
            case EvacGameErrorManager.FatalErrorCause.NoSeatBelt:
                currentTime = initialTime.AddSeconds(40);
                break;
            case EvacGameErrorManager.FatalErrorCause.BurstOnAisle:
                // A user beyond z 5, as after crossing the 5.9 limit, is moved back to
                // LeftOverwing1's aisle point. Otherwise the position is kept. Both cases step
                // back one second.
                if (userPassenger.myTransform.position.z > 5) {//Respawn and close to crash
                    userPassenger.myTransform.position = GameObject.Find("LeftOverwing1").transform.Find("AislePlace").position;
                    currentTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                } else {
                    currentTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                }

                break;
            case EvacGameErrorManager.FatalErrorCause.LongInsideSmoke:
                userPassenger.myTransform.position = GameObject.Find("AisleRespawnPlace").transform.position;
                // 65 s is past the 60 s impact, so the post-impact rules resume at once;
                // KeepLuggage below uses the same point.
                currentTime = initialTime.AddSeconds(65);
                break;
            case EvacGameErrorManager.FatalErrorCause.BurstOnSeats:
                currentTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                break;
            case EvacGameErrorManager.FatalErrorCause.FireDoor:
                currentTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                // Over the next 1.5 s the coroutine takes the user out of the seat and places them
                // in the aisle beside RightOverwing2.
                StartCoroutine(AfterFireDoor());
                break;
            case EvacGameErrorManager.FatalErrorCause.KeepLuggage:
                currentTime = initialTime.AddSeconds(65);
                break;
            case EvacGameErrorManager.FatalErrorCause.HurtInUnsafeArea:
                // The respawn choice mirrors the hazard check in Update: outside after the jump,
                // on the wing before it.
                if (jumpedFromSlide) {
                    userPassenger.myTransform.position = GameObject.Find("ExternalRespawnPlace").GetComponent<Transform>().position;
                    userPassenger.myTransform.rotation = GameObject.Find("ExternalRespawnPlace").GetComponent<Transform>().rotation;
                } else {
                    userPassenger.myTransform.position = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().position;
                    userPassenger.myTransform.rotation = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().rotation;
                }
                currentTime = currentTime;
                break;
            case EvacGameErrorManager.FatalErrorCause.FallFromWings:
                userPassenger.myTransform.position = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().position;
                userPassenger.myTransform.rotation = GameObject.Find("WingRespawnPlace").GetComponent<Transform>().rotation;
                currentTime = currentTime;
                break;
            case EvacGameErrorManager.FatalErrorCause.NoOxygenMask:
                // 24 s lands just after the 23–23.5 s mask window, so the masks are not dropped
                // again, and the user has 9 s before the 33 s check.
                currentTime = initialTime.AddSeconds(24);
                break;
            default:
                currentTime = currentTime;
                break;
        }
    }
    
    /// <summary>
    /// Each step waits half a second of scaled time. The OnSeatBlock animator flag is cleared, the
    /// seat is released, an Idle behavior is selected, and the user is finally placed at
    /// RightOverwing2's aisle point with its rotation. Once GetCurrentSeat returns null, Update's
    /// seated branch no longer applies and the aisle rules take over.
    /// </summary>
    IEnumerator AfterFireDoor() {
        userPassenger.GetComponent<Animator>().SetBool("OnSeatBlock", false);
        yield return new WaitForSeconds(.5f);
        userPassenger.AssignSeat(null);
        yield return new WaitForSeconds(.5f);
        PersonBehaviorType newBehavior = new PersonBehaviorType();
        newBehavior.Name = "Idle";
        userPassenger.SetUserSelectedBehavior(newBehavior);
        yield return new WaitForSeconds(.5f);
        Transform exitAisleRespawn = GameObject.Find("RightOverwing2").transform.Find("AislePlace");
        userPassenger.myTransform.position = exitAisleRespawn.position;
        userPassenger.myTransform.rotation = exitAisleRespawn.rotation;
    }
}
