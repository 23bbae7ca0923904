/*
 * Drives one scripted evacuation level on top of the shared evacuation-game simulation manager: it
 * finds the scene objects the script needs, caps how far the simulated clock may advance until the
 * user reaches certain cabin areas, and runs a timed sequence of checks that end the game when the
 * user misses a required action. Update works in phases keyed to simulated seconds since
 * initialTime: seat belt, brace and impact, then the in-cabin escape with smoke, fire, luggage and
 * stop timers, and finally the outside phase once chosenExit is set. One-shot bool flags make each
 * phase change or spoken message happen once. The timers are shared between branches and reset on
 * game over. BackInTime picks where the clock and, for one cause, the user's position go after
 * each fatal error.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using MelmevelEnums;
using static EvacGameErrorManager;
using Schemas;

/// <summary>
/// Level-specific manager; the passengers, crew, userPassenger, currentTime, initialTime,
/// simulationClockSpeed and gameOverManager it reads all come from the base class.
/// </summary>
public class SMFor777OverrunEG5 : SimulationManagerForEvacGame
{
    /// <summary>
    /// Set once the simulated clock passes 20 seconds, when the user controls' GUI is turned on; it
    /// is never cleared here.
    /// </summary>
    private bool initialAdviceTriggered;
    private bool nearbyPassengerExitTriggered;
    private bool openedWrongExitTriggered;
    /// <summary>
    /// Both found by name in Start and given a 3D AudioSource there; later code assumes
    /// nearbyPassenger was found, because the life vest warning calls it without a null check.
    /// </summary>
    private Passenger nearbyPassenger;
    private Passenger redirectPassenger;
    private bool luggageAdviceTriggered;
    private bool waterActivationTriggered;
    private bool callToHeadTriggered;
    private bool userAtFrontDoorsTriggered;
    private bool postExitEventsTriggered;
    /// <summary>
    /// Seconds the user has kept luggage since the luggage advice; more than 7 ends the game with
    /// KeepLuggage.
    /// </summary>
    private float luggageTimer;
    private float lifeVestTimer;
    /// <summary>
    /// Seconds spent inside the door-3-to-2 redirect colliders; zero means the crew call has not
    /// yet been made for the current visit.
    /// </summary>
    private float goingTowardsFrontTimer;
    /// <summary>
    /// Shared by the seated and the aisle stop checks, together with noStopAdviceTriggered, so the
    /// stop advice plays at most once until a reset clears both.
    /// </summary>
    private float stoppedTime;
    private bool noStopAdviceTriggered;
    private bool raftAdviceTriggered;
    private CallToHeadCollider myCallToHeadCollider;
    private RedirectCollider door3to2LCollider;
    private RedirectCollider door3to2RCollider;
    /// <summary>
    /// Upper bound that currentTime is clamped to every frame; it is only ever raised, as the user
    /// stands up, reaches the rear doors or reaches the door 3 area.
    /// </summary>
    private DateTime currentMaxTime;
    private float smokeTimer;
    private GameObject detailedTerrain;
    private bool afterImpactSettingsTriggered;
    private GameObject destroyedLeftEngine;
    private GameObject destroyedRightEngine;
    /// <summary>
    /// Accumulates only while the user's behavior name contains "Idle" after exiting, and is not
    /// cleared on leaving Idle, so separate idle spells add up towards the 40 second limit.
    /// </summary>
    private float unsafeAreaTime;
    /// <summary>
    /// Filled in Start from objects named CabinSmoke1..12 and CabinFire1..16; slots whose object is
    /// missing stay null, so every later access checks the slot first.
    /// </summary>
    private Smoke[] cabinSmoke;
    private Fire[] cabinFire;
    /// <summary>
    /// Becomes true the first time the user's behavior contains "Jump" and stays true; it turns off
    /// the wing fall check and selects the side respawn in BackInTime.
    /// </summary>
    private bool jumpedFromSlide;
    /// <summary>
    /// Lazily cached from the first smoke and fire source once the smoke phase starts; only their
    /// bounds are used, as volumes to test positions against.
    /// </summary>
    private Collider smokeCollider;
    private Collider fireCollider;

    /// <summary>
    /// Checked only after the user has exited and before jumpedFromSlide is set; being inside any
    /// of them ends the game with FallFromWings.
    /// </summary>
    public RedirectCollider[] wingColliders;

    /// <summary>
    /// Children of these parents that lie more than 5 floor-distance units from the user controls
    /// are destroyed once, on the first frame after exit.
    /// </summary>
    public Transform[] insideAudioSourcesParents;

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        EvacGameLogger.loggerInstance.levelName = "RunwayOverrun";
        EvacGameLogger.loggerInstance.levelNum = 1;
        // A passenger whose name contains both "nearby" and "redirect" would match both branches,
        // get two AudioSources, and be stored in both fields.
        for (int i = 0; i < passengers.Length; i++) {
            if (passengers[i].name.Contains("nearby")) {
                nearbyPassenger = passengers[i];
                AudioSource passAudioSource = nearbyPassenger.gameObject.AddComponent<AudioSource>();
                // Fully 3D sound audible from 2 to 15 units away, so the voice is heard only close
                // to the speaking passenger.
                passAudioSource.spatialBlend = 1f;
                passAudioSource.maxDistance = 15f;
                passAudioSource.spread = 90f;
                passAudioSource.minDistance = 2f;
                nearbyPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
            if (passengers[i].name.Contains("redirect")) {
                redirectPassenger = passengers[i];
                AudioSource passAudioSource = redirectPassenger.gameObject.AddComponent<AudioSource>();
                passAudioSource.spatialBlend = 1f;
                passAudioSource.maxDistance = 15f;
                passAudioSource.spread = 90f;
                passAudioSource.minDistance = 2f;
                redirectPassenger.gameObject.AddComponent<TalkingHumanPassenger>();
            }
        }

        myCallToHeadCollider = FindObjectOfType<CallToHeadCollider>();
        // GameObject.Find returns null when no object has that name, so a missing collider object
        // makes GetComponent throw here at level start.
        door3to2LCollider = GameObject.Find("Door3To2LCollider").GetComponent<RedirectCollider>();
        door3to2RCollider = GameObject.Find("Door3To2RCollider").GetComponent<RedirectCollider>();

        destroyedLeftEngine = GameObject.Find("AfterImpact_Engine_L");
        destroyedRightEngine = GameObject.Find("AfterImpact_Engine_R");
        // The after-impact engine models stay hidden until Update swaps them in for the intact
        // engines once the 103 second mark is passed.
        destroyedLeftEngine.SetActive(false);
        destroyedRightEngine.SetActive(false);

        stoppedTime = 0f;
        goingTowardsFrontTimer = 0f;
        smokeTimer = 0f;
        unsafeAreaTime = 0f;
        // Starting cap: the clock cannot pass this value until the user leaves the seat, after
        // which Update raises it by two seconds and more in later areas.
        currentMaxTime = new DateTime(2009, 01, 15, 15, 30, 39);
        initialAdviceTriggered = false;
        afterImpactSettingsTriggered = false;
        postExitEventsTriggered = false;
        jumpedFromSlide = false;
        // Sized for 16 fires and 12 smoke objects; the post-exit cleanup walks these arrays in
        // pairs, so the pairing relies on this order.
        cabinFire = new Fire[16];
        cabinSmoke = new Smoke[12];

        // Object names are one-based, so CabinFire1 lands in slot 0 and CabinFire16 in slot 15;
        // the object is looked up twice, once to test and once to read.
        for (int i = 1; i <= cabinFire.Length; i++) {
            if (GameObject.Find("CabinFire" + i)) {
                cabinFire[i - 1] = GameObject.Find("CabinFire" + i).GetComponent<Fire>();
            }
        }

        for (int i = 1; i <= cabinSmoke.Length; i++) {
            if (GameObject.Find("CabinSmoke" + i)) {
                cabinSmoke[i - 1] = GameObject.Find("CabinSmoke" + i).GetComponent<Smoke>();
            }
        }

        // Coroutine is started last so the arrays and references above are set before the first
        // fade step runs.
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        // Lowest detail while the screen is still black; detail and the animation distance are
        // raised 0.5 seconds into the 3 second fade, i.e. 2 seconds after start.
        QualitySettings.lodBias = 0f;
        yield return new WaitForSeconds(1.5f);
        FadeInOut.instance.FadeIn(3f);
        yield return new WaitForSeconds(0.5f);
        QualitySettings.lodBias = 0.5f;
        SimulationManager.simulationManagerInstance.noAnimDistance = 4f;
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Base update runs first, so the clamping below acts on the clock value it has just
        // advanced.
        base.Update();

        TimeSpan timeDiff;

        // Order matters: the door 3 check wins over door 4, which wins over having no seat, so
        // only the most advanced area sets the cap each frame.
        if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3))
        {
            // A timestamp in the next year, far past every other cap, which in effect lifts the
            // cap; BackInTime recognises this state by the year alone.
            currentMaxTime = new DateTime(2010, 01, 01, 00, 00, 00);
        }
        else if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4))
        {
            // Raised only when the current cap is earlier, 56 seconds after the starting cap; if
            // the door 3 cap was set before, it stays because the difference is positive.
            timeDiff = currentMaxTime.Subtract(new DateTime(2009, 01, 15, 15, 31, 35));
            if (timeDiff.TotalSeconds < 0)
            {
                currentMaxTime = new DateTime(2009, 01, 15, 15, 31, 35);
            }
        }
        else if (userPassenger.currentSeat == null)
        {
            // Leaving the seat allows two seconds past the starting cap; like the door 4 case it
            // never lowers a cap that is already later.
            timeDiff = currentMaxTime.Subtract(new DateTime(2009, 01, 15, 15, 30, 41));
            if (timeDiff.TotalSeconds < 0)
            {
                currentMaxTime = new DateTime(2009, 01, 15, 15, 30, 41);
            }
        }

        // If the clock has run past the cap it is pulled back to the cap, so it stalls there until
        // the user does what raises the cap.
        TimeSpan currentTimeDiff = currentTime.Subtract(currentMaxTime);
        if (currentTimeDiff.TotalSeconds > 0)
        {
            currentTime = currentMaxTime;
        }

        // None of the timed level logic runs while the clock speed is zero or below.
        if (simulationClockSpeed > 0) {
            TimeSpan elapsedTime = currentTime.Subtract(initialTime);
            // Between 50 and 75 simulated seconds the clock speeds up by half the frame time per
            // frame until it reaches 1.8; at 60 fps (deltaTime about 0.0167) going from 1 to 1.8
            // takes about 1.6 real seconds, and outside the window it eases back down the same way
            // to 1.
            if (elapsedTime.TotalSeconds > 50 && currentTime.Subtract(initialTime).TotalSeconds < 75)
            {
                if (simulationClockSpeed < 1.8f) {
                    simulationClockSpeed += Time.deltaTime / 2;
                }
            }
            else
            {
                if (simulationClockSpeed > 1f) {
                    // Mathf.Max keeps the speed from undershooting 1 on the last decrement.
                    simulationClockSpeed = Mathf.Max(simulationClockSpeed - Time.deltaTime / 2, 1);
                }
            }

            if (!initialAdviceTriggered && currentTime.Subtract(initialTime).TotalSeconds > 20d) {
                initialAdviceTriggered = true;
                evacGameUserControls.showGUI = true;
            }

            // Seat belt window: any frame between 45 and 60 simulated seconds with the belt open
            // ends the game; BackInTime restarts 11 seconds before the window opens.
            if (currentTime.Subtract(initialTime).TotalSeconds > 45d && currentTime.Subtract(initialTime).TotalSeconds < 60d) {
                if (!userPassenger.hasSeatBeltFastened) {
                    gameOverManager.GameOver(FatalErrorCause.NoSeatBelt);
                }
            }

            // Impact window from 92 to 102 seconds: the camera shakes, weaker when isNonFearful is
            // set, and the user must be both bracing and belted on every frame.
            if (currentTime.Subtract(initialTime).TotalSeconds > 92d && currentTime.Subtract(initialTime).TotalSeconds < 102d)
            {
                if (isNonFearful) {
                    ShakeCamera.instance.Intensity = 0.2f;
                } else {
                    ShakeCamera.instance.Intensity = 0.7f;
                }
                // Failing either condition counts as NoBrace, so an open belt here also gives
                // NoBrace rather than NoSeatBelt.
                if (!(userPassenger.isBracing && userPassenger.hasSeatBeltFastened)) {
                    gameOverManager.GameOver(FatalErrorCause.NoBrace);
                }
            }

            if (currentTime.Subtract(initialTime).TotalSeconds > 103d) {
                // One-shot switch to the damaged aircraft after 103 seconds: gear and intact
                // engines are hidden, the destroyed engines shown, shaking stops, far clip and
                // detail are raised and emergency lights turned on.
                if (!afterImpactSettingsTriggered) {
                    if (!isNonFearful) {
                        PassengerPersonalizationManager.globalEnableHurt = true;
                    }
                    QualitySettings.lodBias = 1.5f;
                    // The "Low" mobile quality setting overrides the 1.5 bias with 0.75; any other
                    // stored value keeps 1.5.
                    if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low") {
                        QualitySettings.lodBias = 0.75f;
                    }
                    SimulationManager.simulationManagerInstance.noAnimDistance = 12f;
                    GameObject.Find("NoseGear").SetActive(false);
                    GameObject.Find("Wheels").SetActive(false);
                    GameObject.Find("RearGear_L").SetActive(false);
                    GameObject.Find("RearGear_R").SetActive(false);
                    GameObject.Find("Engine_L").SetActive(false);
                    GameObject.Find("Engine_R").SetActive(false);
                    destroyedLeftEngine.SetActive(true);
                    destroyedRightEngine.SetActive(true);
                    ShakeCamera.instance.Intensity = 0f;

                    // Every camera in the scene gets a 10000 unit far plane so the outside stays
                    // visible after impact.
                    Camera[] cameras = FindObjectsOfType<Camera>();
                    foreach (Camera cam in cameras) {
                        cam.farClipPlane = 10000f;
                    }
                    GameObject.Find("B777_Lights").GetComponent<EmergencyLightManager>().On();

                    afterImpactSettingsTriggered = true;
                }
                // An empty chosenExit means the user is still inside the cabin; once it is set,
                // the outside branch below runs instead.
                if (userPassenger.chosenExit.Equals(string.Empty)) {
                    // Being in a seat with a row other than 0 selects the seated checks; no seat,
                    // or a row 0 seat, selects the aisle and escape checks.
                    if ((userPassenger.GetCurrentSeat() != null) && (userPassenger.GetCurrentSeat().row != 0))
                    {
                        // The warning fires once per life vest attempt: lookAtUser doubles as the
                        // "already said" flag and is cleared as soon as the behavior no longer
                        // contains LifeVest.
                        if (userPassenger.currentLeafBehavior.Name.Contains("LifeVest")) {
                            if (!nearbyPassenger.lookAtUser) {
                                AudioSource audio = nearbyPassenger.GetComponent<AudioSource>();
                                audio.loop = false;
                                audio.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/" + currentLanguage + "/NP_NoTakeLV");
                                audio.volume = 1f;
                                audio.Play();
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
                        // While the user is stepping onto the aisle the seated stop timer and
                        // advice are reset, so moving out of the row never counts as stopping.
                        if (!userPassenger.currentLeafBehavior.Name.Contains("StepOnAisle")) {
                            if (currentTime.Subtract(initialTime).TotalSeconds > 108) {
                                // Standing up, unfastening and unbracing are treated as progress
                                // and do not add to the timer; any other seated behavior after 108
                                // seconds does.
                                if (!userPassenger.currentLeafBehavior.Name.Contains("StandUp") &&
                                    !userPassenger.currentLeafBehavior.Name.Contains("UnfastenSeatBelt") &&
                                    !userPassenger.currentLeafBehavior.Name.Contains("Unbrace")) {
                                    stoppedTime += Time.deltaTime;
                                }
                                // Seated limits are 15 seconds for the spoken advice and 25 for
                                // BurstOnSeats; after 25 the timer and advice flag are cleared so
                                // the next attempt starts fresh.
                                if (stoppedTime > 25) {
                                    stoppedTime = 0f;
                                    noStopAdviceTriggered = false;
                                    gameOverManager.GameOver(FatalErrorCause.BurstOnSeats);
                                }
                                else if (stoppedTime > 15 && !noStopAdviceTriggered)
                                {
                                    // This flag prevents replaying the advice on each later frame
                                    // until the timer is reset.
                                    noStopAdviceTriggered = true;
                                    AudioSource audio = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                    audio.loop = false;
                                    audio.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                    audio.volume = 1f;
                                    audio.Play();
                                    if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                        if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                        else
                                            SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                    EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnSeat));
                                }
                            } else {
                                // Before 108 seconds no time on the seat is counted.
                                stoppedTime = 0f;
                                noStopAdviceTriggered = false;
                            }
                        } else {
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                    }
                    else
                    {
                        // Luggage advice plays once and restarts the luggage timer; from then on 7
                        // seconds of still carrying luggage ends the game.
                        if (userPassenger.hasLuggage && !luggageAdviceTriggered)
                        {
                            luggageAdviceTriggered = true;
                            AudioSource audio = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            audio.loop = false;
                            audio.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GP7");
                            audio.volume = 1f;
                            audio.Play();
                            if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Lascia il bagaglio! Ci rallenti tutti!");
                                else
                                    SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Leave your luggage! You are slowing down everyone!");
                            luggageTimer = 0;
                            EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.TakenLuggage));
                        }
                        // Dropping the luggage after the advice restarts the luggage timer, so a
                        // later pickup gets the full 7 seconds again.
                        if (luggageAdviceTriggered && !userPassenger.hasLuggage)
                        {
                            AudioSource audio = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                            audio.loop = false;
                            luggageTimer = 0;
                        }

                        if (luggageAdviceTriggered && userPassenger.hasLuggage)
                        {
                            luggageTimer += Time.deltaTime;
                            // With luggageAdviceTriggered cleared here, a retry repeats the spoken
                            // advice when luggage is still held.
                            if (luggageTimer > 7)
                            {
                                AudioSource audio = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                audio.loop = false;
                                luggageAdviceTriggered = false;
                                luggageTimer = 0;
                                stoppedTime = 0f;
                                smokeTimer = 0;
                                gameOverManager.GameOver(FatalErrorCause.KeepLuggage);
                            }
                        }

                        // While the user is in the door 4 area, the 4R redirect collider is
                        // destroyed and crew member 4R tells the user the exit is blocked; leaving
                        // the area stops that clip.
                        if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors4)) {
                            Destroy(GameObject.Find("RedirectCollider4R"));
                            for (int i = 0; i < crew.Length; i++) {
                                if (crew[i].name == "Flight Assistant 4R") {
                                    string fa4RText = string.Empty;
                                    if (useSubtitles)
                                        if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                            fa4RText = "L'uscita è bloccata! Sta arrivando un incendio! Andate davanti! Andate davanti!";
                                        else
                                            fa4RText = "Blocked exit! Fire is coming! Go to the front! Go to the front!";
                                    // PlayClip is called on every frame the user stays in the
                                    // area, with the subtitle left empty when subtitles are off.
                                    crew[i].GetComponent<BlockExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA10", true, fa4RText);
                                    crew[i].lookAtUser = true;
                                }
                            }
                            userPassenger.hadLuggage = true;
                        } else {
                            // The component check guards against a crew member named "Flight
                            // Assistant 4R" that has no BlockExitBehavior; the door 4 branch above
                            // calls it without this check.
                            for (int i = 0; i < crew.Length; i++) {
                                if (crew[i].name == "Flight Assistant 4R") {
                                    if (crew[i].GetComponent<BlockExitBehavior>()) {
                                        crew[i].GetComponent<BlockExitBehavior>().PlayClip(string.Empty, false, string.Empty);
                                        crew[i].lookAtUser = false;
                                    }
                                }
                            }
                        }

                        // From 111 seconds on, fire and smoke volumes act on passengers each
                        // frame; all tests use a point 2 units above the person's position.
                        if (currentTime.Subtract(initialTime).TotalSeconds > 111d) {
                            // Only the first fire and smoke sources are used; the colliders are
                            // cached and reused on later frames and in the outside phase.
                            if (fireCollider == null) {
                                fireCollider = fireSources[0].GetComponent<Collider>();
                            }

                            if (smokeCollider == null) {
                                smokeCollider = smokeSources[0].GetComponent<Collider>();
                            }

                            Bounds myFireBounds = fireCollider.bounds;
                            Bounds mySmokeBounds = smokeCollider.bounds;

                            PersonBehaviorType pbt;
                            for (int i = 0; i < passengers.Length; i++) {
                                // Passengers already dead are skipped, so each one is killed and
                                // animated only once.
                                if (passengers[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead) {
                                    Vector3 passPos = passengers[i].transform.position;
                                    // Fire is checked before smoke, so a person inside both
                                    // volumes is treated as being in fire.
                                    if (myFireBounds.Contains(new Vector3(passPos.x, passPos.y + 2, passPos.z))) {
                                        if (passengers[i] == userPassenger) {
                                            // In the door 3 area the user is immune to fire;
                                            // elsewhere fire ends the game at once and clears the
                                            // three timers.
                                            if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3)) {
                                                gameOverManager.GameOver(FatalErrorCause.BurstOnAisle);
                                                stoppedTime = 0;
                                                smokeTimer = 0;
                                                goingTowardsFrontTimer = 0;
                                            }
                                        } else {
                                            pbt = new PersonBehaviorType();
                                            pbt.Name = "Idle";
                                            pbt.HealthCondition = HealthConditionType.Dead;
                                            passengers[i].SetTrackBehavior(pbt);
                                            if (passengers[i].currentSeat != null && passengers[i].currentSeat.row != 0) {
                                                // Random.Range with ints excludes 100, giving 0..99:
                                                // five knockout poses get 16 values each and the
                                                // last gets the remaining 20, e.g. a roll of 40
                                                // selects IdleSeatedKO04.
                                                int randomDeath = UnityEngine.Random.Range(0, 100);
                                                if (randomDeath < 16) {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO03", 1f);
                                                } else if (randomDeath < 32) {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO03M", 1f);
                                                } else if (randomDeath < 48) {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO04", 1f);
                                                } else if (randomDeath < 64) {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO04M", 1f);
                                                } else if (randomDeath < 80) {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO05", 1f);
                                                } else {
                                                    passengers[i].GetComponent<Animator>().CrossFade("IdleSeatedKO05M", 1f);
                                                }
                                            } else {
                                                passengers[i].GetComponent<Animator>().CrossFade("DeathFire", 1f);
                                            }
                                        }
                                    }
                                    else if (!passengers[i].name.Contains("4To3") && passengers[i].currentLeafBehavior.Name == "MoveOnAisle" &&
                                        mySmokeBounds.Contains(new Vector3(passPos.x, passPos.y + 2, passPos.z)))
                                    {
                                        // Passengers walking the aisle in smoke, except those
                                        // whose name contains "4To3", switch to a bent-down exit
                                        // towards their main behavior's target.
                                        pbt = new PersonBehaviorType();
                                        pbt.Name = "ExitPlane_BentDown";
                                        pbt.Target = passengers[i].mainBehavior.target;
                                        passengers[i].SetTrackBehavior(pbt);
                                    }
                                }
                            }

                            // The user gets 7 seconds inside the smoke volume; bending, exiting,
                            // being bent down or being in the door 3 area stop that time from
                            // counting.
                            bool userInSmoke = false;
                            if (!userPassenger.currentLeafBehavior.Name.Contains("Bend") &&
                                !userPassenger.currentLeafBehavior.Name.Contains("Exit") &&
                                !userPassenger.isBentDown) {
                                if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3)) {
                                    Vector3 userPos = userPassenger.transform.position;
                                    // The x coordinate comes from the copied position and y and z
                                    // from the transform; both hold the same position this frame.
                                    if (mySmokeBounds.Contains(new Vector3(userPos.x, userPassenger.transform.position.y + 2, userPassenger.transform.position.z)))
                                    {
                                        userInSmoke = true;
                                        smokeTimer += Time.deltaTime;
                                        if (smokeTimer > 7) {
                                            gameOverManager.GameOver(FatalErrorCause.InsideSmoke);
                                            stoppedTime = 0;
                                            smokeTimer = 0;
                                            goingTowardsFrontTimer = 0;
                                        }
                                    }
                                }
                            }
                            // Any frame not spent upright in smoke resets the timer, so the 7
                            // seconds must be continuous.
                            if (!userInSmoke) {
                                smokeTimer = 0;
                            }
                        }

                        // Runs once per retry: the first time the user triggers the call-to-head
                        // collider, crew 3L steps left and crew 3R calls the user to its exit and
                        // steps right.
                        if (myCallToHeadCollider.wasTriggeredByUser && !callToHeadTriggered) {
                            callToHeadTriggered = true;
                            for (int i = 0; i < crew.Length; i++) {
                                if (crew[i].name == "Flight Assistant 3L") {
                                    crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                }
                                else if (crew[i].name == "Flight Assistant 3R") {
                                    string fa3RText = string.Empty;
                                    if (useSubtitles)
                                        if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                            fa3RText = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                        else
                                            fa3RText = "Come here! Use this exit!\\nCome here! Use this exit!\\nCome here! Use this exit!";
                                    crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA11", fa3RText);
                                    crew[i].lookAtUser = true;
                                    crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                }
                            }
                        }

                        // The door-3-to-2 colliders mark the user heading forward past door 3;
                        // more than 5 continuous seconds there ends the game with BurstOnAisle.
                        if (door3to2LCollider.userIsIn || door3to2RCollider.userIsIn) {
                            // Clearing this lets the wing exit instructions play again after the
                            // user comes back from the forward area into door 3.
                            userAtFrontDoorsTriggered = false;
                            // A zero timer marks the first frame of a visit: the crew call is made
                            // and the timer starts; e.g. at 60 fps the game ends after about 300
                            // frames in the colliders.
                            if (goingTowardsFrontTimer == 0) {
                                for (int i = 0; i < crew.Length; i++) {
                                    if (crew[i].name == "Flight Assistant 3L") {
                                        crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                    } else if (crew[i].name == "Flight Assistant 3R") {
                                        string fa3RText = string.Empty;
                                        if (useSubtitles)
                                            if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                                fa3RText = "Venite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!\\nVenite qui! Utilizzate questa uscita!";
                                            else
                                                fa3RText = "Come here! Use this exit!\\nCome here! Use this exit!\\nCome here! Use this exit!";
                                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA11", fa3RText);
                                        crew[i].lookAtUser = true;
                                        crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                    }
                                }
                                goingTowardsFrontTimer += Time.deltaTime;
                            } else if (goingTowardsFrontTimer > 5f) {
                                for (int i = 0; i < crew.Length; i++) {
                                    if (crew[i].name == "Flight Assistant 3R") {
                                        crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip(string.Empty, string.Empty);
                                    }
                                }
                                // The 3R clip is cleared before the game over so the call does not
                                // carry over into the retry.
                                gameOverManager.GameOver(FatalErrorCause.BurstOnAisle);
                                stoppedTime = 0;
                                smokeTimer = 0;
                                goingTowardsFrontTimer = 0;
                            } else {
                                goingTowardsFrontTimer += Time.deltaTime;
                            }
                        } else {
                            // Leaving the forward colliders restarts the 5 second allowance from
                            // zero on the next visit.
                            goingTowardsFrontTimer = 0;
                            if (!userAtFrontDoorsTriggered) {
                                // Reaching the door 3 area plays the wing-and-slide instructions
                                // once per entry.
                                if (userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3)) {
                                    userAtFrontDoorsTriggered = true;
                                    for (int i = 0; i < crew.Length; i++) {
                                        if (crew[i].name == "Flight Assistant 3L") {
                                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoLeft");
                                        } else if (crew[i].name == "Flight Assistant 3R") {
                                            string fa3RText = string.Empty;
                                            if (useSubtitles)
                                                if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                                    fa3RText = "Uscite sull'ala, raggiungete lo scivolo e saltate giù!\\nUscite sull'ala, raggiungete lo scivolo e saltate giù!";
                                                else
                                                    fa3RText = "Exit on the wing, reach the slide and jump down!\\nExit on the wing, reach the slide and jump down!";
                                            crew[i].GetComponent<EvacGameManageFlowOnExitBehavior>().PlayClip("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/FA12", fa3RText);
                                            crew[i].lookAtUser = true;
                                            crew[i].GetComponent<Animator>().Play("CrewSpecific.GoRight");
                                        }
                                    }
                                }
                            }
                        }

                        // Aisle stop check: standing still without luggage and not bending or
                        // exiting counts, advice at 10 seconds and BurstOnAisle at 20; carrying
                        // luggage is left to the luggage timer.
                        if (evacGameUserControls.currentSpeed == 0 &&
                            !userPassenger.hasLuggage &&
                            !userPassenger.currentLeafBehavior.Name.Contains("Bend") &&
                            !userPassenger.currentLeafBehavior.Name.Contains("Exit")) {
                            stoppedTime += Time.deltaTime;
                            // The counter is the same stoppedTime as the seated check, so a seated
                            // spell that did not reach its limit carries into this one.
                            if (stoppedTime > 20) {
                                stoppedTime = 0f;
                                smokeTimer = 0;
                                goingTowardsFrontTimer = 0;
                                noStopAdviceTriggered = false;
                                gameOverManager.GameOver(FatalErrorCause.BurstOnAisle);
                            }
                            else if (stoppedTime > 10 && !noStopAdviceTriggered)
                            {
                                noStopAdviceTriggered = true;
                                AudioSource audio = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
                                audio.loop = false;
                                audio.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/LV5/" + currentLanguage + "/GPStop");
                                audio.volume = 1f;
                                audio.Play();
                                if (useSubtitles && SubtitleManager.subtitleManagerInstance)
                                    if (subtitleLanguage == MelmevelSupportedLanguages.Italiano)
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Non fermarti! Vai verso l'uscita utilizzabile più vicina!");
                                    else
                                        SubtitleManager.subtitleManagerInstance.StartNewSubtitle("Don't stop! Go to the closest usable exit!");
                                EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, userPassenger.transform.position, EvacGameErrorManager.NonFatalErrorCause.WastedTimeOnAisle));
                            }
                        }
                        else
                        {
                            stoppedTime = 0f;
                            noStopAdviceTriggered = false;
                        }
                    }
                }
                else
                {
                    // One-shot setup for the outside view: animation distance and detail are
                    // raised, with lower detail on the "Low" mobile setting, and cabin objects no
                    // longer needed are trimmed.
                    if (!postExitEventsTriggered)
                    {
                        SimulationManager.simulationManagerInstance.noAnimDistance = 70f;
                        QualitySettings.lodBias = 10f;
                        if (PlayerPrefs.GetString("MobileQuality", string.Empty) == "Low") {
                            QualitySettings.lodBias = 6f;
                        }

                        for (int i = 0; i < insideAudioSourcesParents.Length; i++) {
                            if (insideAudioSourcesParents[i]) {
                                for (int j = 0; j < insideAudioSourcesParents[i].childCount; j++) {
                                    Transform currentTransform = insideAudioSourcesParents[i].GetChild(j);
                                    // Children are destroyed while being indexed; Unity removes
                                    // destroyed objects at the end of the frame, so childCount
                                    // stays the same during this loop.
                                    if (currentTransform && Utils.FloorDistance(currentTransform.position, evacGameUserControls.transform.position) > 5) {
                                        Destroy(currentTransform.gameObject);
                                    }
                                }
                            }
                        }

                        // Dead or knocked-out passengers are made dead and frozen, with LOD and
                        // Animator turned off, so they stay posed as they are.
                        for (int i = 0; i < passengers.Length; i++) {
                            if (passengers[i].currentLeafBehavior.HealthCondition == HealthConditionType.Dead) {
                                PersonBehaviorType pbt = new PersonBehaviorType();
                                pbt.Name = "Idle";
                                pbt.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(pbt);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            } else if (passengers[i].currentLeafBehavior.Name.Contains("IdleKO")) {
                                PersonBehaviorType pbt = new PersonBehaviorType();
                                pbt.Name = "Idle";
                                pbt.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(pbt);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                        }

                        // Seat LODs are turned off unless the seat object's name ends with
                        // "_NoDisable".
                        Transform seatsParent = GameObject.Find("Seats").GetComponent<Transform>();
                        for (int i = 0; i < seatsParent.childCount; i++) {
                            Transform child = seatsParent.GetChild(i);
                            if (!child.name.EndsWith("_NoDisable")) {
                                Utils.DisableLODGroup(seatsParent.GetChild(i).GetComponent<LODGroup>());
                                seatsParent.GetChild(i).GetComponent<LODGroup>().enabled = false;
                            }
                        }
                        GameObject.Find("PlayerBlockerNear4RS").SetActive(false);
                        postExitEventsTriggered = true;
                    }
                    // Scanning from the highest index down, the first odd slot whose pair (k and
                    // k-1) both have slowActivation of at least 1 keeps that pair, and every lower
                    // slot is destroyed; e.g. with 16 fires and pair 9/8 lit, slots 7 to 0 are
                    // removed.
                    bool firesActive = false;
                    int k;
                    for (k = cabinFire.Length - 1; k >= 0 ; k--)
                    {
                        if (firesActive) {
                            if (cabinFire[k]) {
                                Destroy(cabinFire[k].gameObject);
                            }
                        } else {
                            // Checking that k is odd means k-1 is at least 0, and the extra k--
                            // skips the partner slot so it is kept.
                            if (k % 2 != 0 && cabinFire[k] && cabinFire[k].slowActivation >= 1f && cabinFire[k-1] && cabinFire[k-1].slowActivation >= 1f) {
                                k--;
                                firesActive = true;
                            }
                        }
                    }
                    firesActive = false;
                    // Same pair rule applied to the 12 smoke objects, reusing the firesActive
                    // flag.
                    for (k = cabinSmoke.Length - 1; k >= 0 ; k--)
                    {
                        if (firesActive) {
                            if (cabinSmoke[k]) {
                                Destroy(cabinSmoke[k].gameObject);
                            }
                        } else {
                            if (k % 2 != 0 && cabinSmoke[k] && cabinSmoke[k].slowActivation >= 1f && cabinSmoke[k-1] && cabinSmoke[k-1].slowActivation >= 1f) {
                                k--;
                                firesActive = true;
                            }
                        }
                    }

                    // Also cached here in case the exit happens before the 111 second smoke phase
                    // set it.
                    if (fireCollider == null) {
                        fireCollider = fireSources[0].GetComponent<Collider>();
                    }

                    // After exit, fire still kills and freezes any non-user passenger or crew
                    // member it contains; the user is never tested here.
                    Bounds myFireBounds = fireCollider.bounds;
                    for (int i = 0; i < passengers.Length; i++) {
                        if (passengers[i] != userPassenger && passengers[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead) {
                            Vector3 passPos = passengers[i].transform.position;
                            if (myFireBounds.Contains(new Vector3(passPos.x, passPos.y + 2, passPos.z))) {
                                PersonBehaviorType pbt = new PersonBehaviorType();
                                pbt.Name = "Idle";
                                pbt.HealthCondition = HealthConditionType.Dead;
                                passengers[i].SetTrackBehavior(pbt);
                                Utils.DisableLODGroup(passengers[i].GetComponent<LODGroup>());
                                passengers[i].GetComponent<LODGroup>().enabled = false;
                                passengers[i].GetComponent<Animator>().enabled = false;
                            }
                        }
                    }
                    for (int i = 0; i < crew.Length; i++) {
                        if (crew[i].currentLeafBehavior.HealthCondition != HealthConditionType.Dead) {
                            Vector3 passPos = crew[i].transform.position;
                            if (myFireBounds.Contains(new Vector3(passPos.x, passPos.y + 2, passPos.z))) {
                                PersonBehaviorType pbt = new PersonBehaviorType();
                                pbt.Name = "Idle";
                                pbt.HealthCondition = HealthConditionType.Dead;
                                crew[i].SetTrackBehavior(pbt);
                                Utils.DisableLODGroup(crew[i].GetComponent<LODGroup>());
                                crew[i].GetComponent<LODGroup>().enabled = false;
                                crew[i].GetComponent<Animator>().enabled = false;
                            }
                        }
                    }

                    // Once the user's behavior has contained "Jump", the flag stays set for the
                    // rest of the run.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Jump"))
                        jumpedFromSlide = true;
                    // Until the slide jump, entering any wing collider ends the game with
                    // FallFromWings and clears the idle timer.
                    if (!jumpedFromSlide) {
                        for (int i = 0; i < wingColliders.Length; i++) {
                            if (wingColliders[i].userIsIn) {
                                unsafeAreaTime = 0;
                                gameOverManager.GameOver(FatalErrorCause.FallFromWings);
                            }
                        }
                    }

                    // 40 seconds of accumulated idle time outside ends the game with
                    // HurtInUnsafeArea; only that game over resets the counter.
                    if (userPassenger.currentLeafBehavior.Name.Contains("Idle")) {
                        unsafeAreaTime += Time.deltaTime;
                        if (unsafeAreaTime > 40) {
                            unsafeAreaTime = 0f;
                            gameOverManager.GameOver(FatalErrorCause.HurtInUnsafeArea);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the hierarchy depth-first, children before the node itself, and turns off reflection
    /// probe use on every Renderer found.
    /// </summary>
    private void DisableReflectionProbes(Transform transformToCheck) {
        for (int i = 0; i < transformToCheck.childCount; i++) {
            DisableReflectionProbes(transformToCheck.GetChild(i));
        }

        if (transformToCheck.GetComponent<Renderer>()) {
            transformToCheck.GetComponent<Renderer>().reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        }
    }

    /// <summary>
    /// Sets where the clock restarts after a fatal error, and for HurtInUnsafeArea also where the
    /// user stands; causes not listed keep the current time.
    /// </summary>
    public override void BackInTime(FatalErrorCause gameOverCause)
    {
        // The base handling runs before the level-specific time and position changes.
        base.BackInTime(gameOverCause);

        DateTime newTime;

        switch (gameOverCause)
        {
            case FatalErrorCause.NoSeatBelt:
                // 34 seconds is 11 seconds before the seat belt window opens at 45, giving time to
                // fasten it.
                newTime = initialTime.AddSeconds(34);
                break;
            case FatalErrorCause.NoBrace:
                // 78 seconds is 14 seconds before the brace window opens at 92.
                newTime = initialTime.AddSeconds(78);
                break;
            case FatalErrorCause.BurstOnAisle:
                // Outside the door 3 area the rewind is 7 seconds; inside it, 1 second.
                if (!userPassenger.currentAisles.Exists(x => x.aisleName == Aisle.AisleName.Doors3)) {
                    // The year check detects that the door 3 cap was set earlier, and in that case
                    // the rewind is clamped so it never goes before the door 3 start time.
                    if (currentMaxTime.Year == 2010) {
                        DateTime startDoors3Time = new DateTime(2009, 01, 15, 15, 31, 28);
                        // E.g. if currentTime is 3 seconds after that start time, 7 seconds back
                        // would be 4 seconds before it, so the start time is used instead.
                        if (currentTime.Subtract(new TimeSpan(0, 0, 7)).Subtract(startDoors3Time).TotalSeconds > 0) {
                            newTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
                        } else {
                            newTime = startDoors3Time;
                        }
                    } else {
                        newTime = currentTime.Subtract(new TimeSpan(0, 0, 7));
                    }
                } else {
                    newTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                }
                break;
            case FatalErrorCause.BurstOnSeats:
                // A seated burst rewinds one second, leaving the user close to the limit; the
                // seated timer itself was already reset when the game ended.
                newTime = currentTime.Subtract(new TimeSpan(0, 0, 1));
                break;
            case FatalErrorCause.HurtInUnsafeArea:
                // After the slide jump the user respawns outside on the side matching the exit
                // name, right if chosenExit contains "R", else left.
                if (jumpedFromSlide) {
                    if (userPassenger.chosenExit.Contains("R")) {
                        userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceR").transform.position;
                        userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceR").transform.rotation;
                    } else {
                        userPassenger.transform.position = GameObject.Find("ExternalRespawnPlaceL").transform.position;
                        userPassenger.transform.rotation = GameObject.Find("ExternalRespawnPlaceL").transform.rotation;
                    }
                } else {
                    // Before jumping the respawn is the "OutsideRespawnPlace" child of the chosen
                    // exit's object, found by chosenExit as an object name.
                    userPassenger.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;
                    userPassenger.transform.rotation = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").rotation;
                }
                // The clock is not rewound for this cause; only the position changes.
                newTime = currentTime;
                break;
            default:
                newTime = currentTime;
                break;
        }

        // Applied after the switch so each case only has to pick the target time.
        currentTime = newTime;
    }
}
