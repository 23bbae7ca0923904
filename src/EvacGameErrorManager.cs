using UnityEngine;
using System.Collections;
using Utility;

public class EvacGameErrorManager : MonoBehaviour
{
    public static EvacGameErrorManager errorManagerInstance;

    private string[] safetyTips = new string[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    private string[] fatalErrorDescriptions = new string[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    private string[] nonFatalErrorDescriptions = new string[System.Enum.GetNames(typeof(NonFatalErrorCause)).Length];

    public enum FatalErrorCause
    {
        //Safety death cases
        NoOxygenMask, NoSeatBeltLanding, NoSeatBeltTakeOff, NoSeatBeltTaxi, NoSeatBelt, NoBrace, NoTakeLifeVest, EarlyInflateLiveVest, DrownOnSeats, BurstOnSeats, KeepLuggage, DrownOnAisle, InsideSmoke, LongInsideSmoke, BurstOnAisle, WaterDoor, FireDoor, DebrisDoor, BurstBecauseOfLuggager, NoLifeVest, FallFromWings, FallFromWingsWrongPlace, HurtInUnsafeArea,
    };

    public enum NonFatalErrorCause
    {
        StandNoVest, LifeVestNoWater, WastedTimeOnSeat, TakenLuggage, WrongDirection, WastedTimeOnAisle, SitOnRaftBlocking
    };

    private AudioSource audioSource;
    private AudioClip turbulence;
    private AudioClip bodyHit;
    private AudioClip bump;
    private AudioClip splash;
    private AudioClip heartBeats;
    private AudioClip drown;
    private AudioClip explosion;
    private AudioClip suffocation;
    private AudioClip painScream;

    private GameObject userGO;
    private Animator userAnimator;
    private EvacGameUserControlsNew userControls;

    private Fader showMessageFader = new Fader(0.0f, Fader.Directions.up, 1f);
    private bool visualizeMessage;
    private string actualString;

    private Sprite[] fatalSprites = new Sprite[System.Enum.GetNames(typeof(FatalErrorCause)).Length];
    private Sprite actualSprite;

    private UserPassenger userPassenger;

    public Door openedDoor;

    private bool fearful;

    //New GUI
    private GameObject myGOMCanvas;
    private UnityEngine.UI.Image bloodPanel;
    private UnityEngine.UI.Image textPanel;
    private UnityEngine.UI.Text gameOverText;
    private UnityEngine.UI.Image gameOverImage;
    private UnityEngine.UI.Text touchToContinueText;
    private Fader goreFader = new Fader(0.0f, Fader.Directions.up, 0.2f);

    private GameObject luggageOnShelf;

    private bool dismissErrorMessage = false;

    public float A;
    public float B;
    public float C;
    public float D;

    void Awake()
    {
        errorManagerInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.GetString("Language").Equals("Italiano"))
        {
            //Safety tips
            safetyTips[(int)FatalErrorCause.NoSeatBelt] = "In caso di instabilità del velivolo o\nturbolenza, allaccia le cinture di sicurezza";
            safetyTips[(int)FatalErrorCause.NoBrace] = "Durante un atterraggio di emergenza,\nassumi la posizione di preparazione\nall'impatto con le cinture allacciate";
            safetyTips[(int)FatalErrorCause.EarlyInflateLiveVest] = "Non gonfiare il giubbotto\ndi salvataggio dentro l'aereo";
            safetyTips[(int)FatalErrorCause.WaterDoor] = "Quando la porta è sotto il livello\ndell'acqua, non aprirla";
            safetyTips[(int)FatalErrorCause.NoLifeVest] = "Gonfia il giubbotto di salvataggio\nnon appena esci dall'aereo";
            safetyTips[(int)FatalErrorCause.NoTakeLifeVest] = "Prendi il giubbotto di salvataggio\nsotto il tuo sedile";
            safetyTips[(int)FatalErrorCause.KeepLuggage] = "Lascia i bagagli\nsull'aereo";
            safetyTips[(int)FatalErrorCause.DrownOnAisle] = "Raggiungi rapidamente\nl'uscita usabile più vicina\nSegui le luci a terra";
            safetyTips[(int)FatalErrorCause.DrownOnSeats] = "Non perdere tempo sul sedile\nRaggiungi rapidamente\nl'uscita usabile più vicina";
            safetyTips[(int)FatalErrorCause.InsideSmoke] = "Abbassati e proteggi\nnaso e bocca dal fumo";
            safetyTips[(int)FatalErrorCause.LongInsideSmoke] = "Non stai andando verso l'uscita più vicina\nCambia direzione";
            safetyTips[(int)FatalErrorCause.BurstOnAisle] = "Raggiungi rapidamente\nl'uscita usabile più vicina\nSegui le luci a terra";
            safetyTips[(int)FatalErrorCause.FallFromWings] = "Lascia le ali\nutilizzando gli appositi scivoli";
            safetyTips[(int)FatalErrorCause.BurstOnSeats] = "Non perdere tempo sul sedile\nRaggiungi rapidamente\nl'uscita usabile più vicina";
            safetyTips[(int)FatalErrorCause.HurtInUnsafeArea] = "Raggiungi rapidamente un posto sicuro\nlontano dall'aereo";
            safetyTips[(int)FatalErrorCause.BurstBecauseOfLuggager] = "Dì agli altri passeggeri\ndi lasciare il bagaglio";
            safetyTips[(int)FatalErrorCause.NoSeatBeltTaxi] = "Durante il taxi,\ntieni le cinture di sicurezza allacciate";
            safetyTips[(int)FatalErrorCause.NoOxygenMask] = "Quando scende la mascherina dell'ossigeno,\nindossala immediatamente";
            safetyTips[(int)FatalErrorCause.FireDoor] = "Quando c'è fuoco dietro una porta,\nnon aprirla";
            safetyTips[(int)FatalErrorCause.DebrisDoor] = "Quando ci sono dei detriti\ndietro una porta, non aprirla";
            safetyTips[(int)FatalErrorCause.NoSeatBeltTakeOff] = "Durante il take off,\ntieni le cinture di sicurezza allacciate";
            safetyTips[(int)FatalErrorCause.NoSeatBeltLanding] = "Durante l'atterraggio,\ntieni le cinture di sicurezza allacciate";
            safetyTips[(int)FatalErrorCause.FallFromWingsWrongPlace] = "Lascia le ali\nsaltando dalle zone deisgnate,\nlontano dai motori";

            //Fatal error descriptions
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBelt] = "Cinture non allacciate";
            fatalErrorDescriptions[(int)FatalErrorCause.NoBrace] = "Non assunto posizione di sicurezza";
            fatalErrorDescriptions[(int)FatalErrorCause.EarlyInflateLiveVest] = "Gonfiato giubbotto dentro l'aereo";
            fatalErrorDescriptions[(int)FatalErrorCause.WaterDoor] = "Aperto porta sotto l'acqua";
            fatalErrorDescriptions[(int)FatalErrorCause.NoLifeVest] = "Giubbotto di salvataggio non gonfiato";
            fatalErrorDescriptions[(int)FatalErrorCause.NoTakeLifeVest] = "Giubbotto di salvataggio non recuperato";
            fatalErrorDescriptions[(int)FatalErrorCause.KeepLuggage] = "Rallentato uscita tenendo il bagaglio";
            fatalErrorDescriptions[(int)FatalErrorCause.DrownOnAisle] = "Affogato (corridoio)";
            fatalErrorDescriptions[(int)FatalErrorCause.DrownOnSeats] = "Affogato (sedile)";
            fatalErrorDescriptions[(int)FatalErrorCause.InsideSmoke] = "Non abbassato sotto il fumo";
            fatalErrorDescriptions[(int)FatalErrorCause.LongInsideSmoke] = "Cercato uscite piu' lontane e morto nel fumo";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstOnAisle] = "Perso tempo e raggiunto dal fuoco (corridoio)";
            fatalErrorDescriptions[(int)FatalErrorCause.FallFromWings] = "Caduto dalle ali";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstOnSeats] = "Perso tempo e raggiunto dal fuoco (sedile)";
            fatalErrorDescriptions[(int)FatalErrorCause.HurtInUnsafeArea] = "Rimasto in area non sicura";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstBecauseOfLuggager] = "Non detto di lasciare il bagaglio";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltTaxi] = "Cinture non allacciate (taxi)";
            fatalErrorDescriptions[(int)FatalErrorCause.NoOxygenMask] = "Non indossato mascherina dell'ossigeno";
            fatalErrorDescriptions[(int)FatalErrorCause.FireDoor] = "Aperto porta vicino al fuoco";
            fatalErrorDescriptions[(int)FatalErrorCause.DebrisDoor] = "Aperto porta vicino a detriti";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltTakeOff] = "Cinture non allacciate (take off)";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltLanding] = "Cinture non allacciate (atterraggio)";
            fatalErrorDescriptions[(int)FatalErrorCause.FallFromWingsWrongPlace] = "Caduto dalle ali";

            //Non-Fatal error description
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WrongDirection] = "Cercato uscita diversa dalla più vicina";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.StandNoVest] = "Perso tempo prima di prendere il giubbotto";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.TakenLuggage] = "Preso bagaglio";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WastedTimeOnSeat] = "Perso tempo sul sedile";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WastedTimeOnAisle] = "Perso tempo in corridoio";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.SitOnRaftBlocking] = "Non seduto alla fine del gommone";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.LifeVestNoWater] = "Perso tempo con il giubbotto superfluo";
        }
        else
        {
            //Safety tips
            safetyTips[(int)FatalErrorCause.NoSeatBelt] = "In case of aircraft instability or turbulence,\nfasten your seat belts";
            safetyTips[(int)FatalErrorCause.NoBrace] = "During an emergency landing, assume the\nbrace position with your seat belts fastened";
            safetyTips[(int)FatalErrorCause.EarlyInflateLiveVest] = "Do not inflate the life vest\ninside the aircraft";
            safetyTips[(int)FatalErrorCause.WaterDoor] = "When the door is under the water level,\ndo not open it";
            safetyTips[(int)FatalErrorCause.NoLifeVest] = "Inflate the life vest\nas soon as you exit the aircraft";
            safetyTips[(int)FatalErrorCause.NoTakeLifeVest] = "Take the life vest\nunder your seat";
            safetyTips[(int)FatalErrorCause.KeepLuggage] = "Leave your luggage\non the aircraft";
            safetyTips[(int)FatalErrorCause.DrownOnAisle] = "Quickly reach the closest usable exit\nFollow floor lights";
            safetyTips[(int)FatalErrorCause.DrownOnSeats] = "Do not waste time on seat\nQuickly reach the closest usable exit";
            safetyTips[(int)FatalErrorCause.InsideSmoke] = "Bend over and protect\nnose and mouth from smoke";
            safetyTips[(int)FatalErrorCause.LongInsideSmoke] = "You are not going towards the closest exit\nChange direction";
            safetyTips[(int)FatalErrorCause.BurstOnAisle] = "Quickly reach the closest usable exit\nFollow floor lights";
            safetyTips[(int)FatalErrorCause.FallFromWings] = "Leave the wings\nusing the wing slides";
            safetyTips[(int)FatalErrorCause.BurstOnSeats] = "Do not waste time on seat\nQuickly reach the closest usable exit";
            safetyTips[(int)FatalErrorCause.HurtInUnsafeArea] = "Quickly reach a safe place\nfar from the aircraft";
            safetyTips[(int)FatalErrorCause.BurstBecauseOfLuggager] = "Tell other passengers\nto leave their luggage";
            safetyTips[(int)FatalErrorCause.NoSeatBeltTaxi] = "During the taxi,\nkeep your seat belts fastened";
            safetyTips[(int)FatalErrorCause.NoOxygenMask] = "When the oxygen mask drops down,\nwear it immediately";
            safetyTips[(int)FatalErrorCause.FireDoor] = "When there is fire behind a door,\ndo not open it";
            safetyTips[(int)FatalErrorCause.DebrisDoor] = "When there is debris behind a door,\ndo not open it";
            safetyTips[(int)FatalErrorCause.NoSeatBeltTakeOff] = "During the take-off,\nkeep your seat belts fastened";
            safetyTips[(int)FatalErrorCause.NoSeatBeltLanding] = "During the landing,\nkeep your seat belts fastened";
            safetyTips[(int)FatalErrorCause.FallFromWingsWrongPlace] = "Leave the wings\njumping from the designated areas,\nfar from the engines";


            //Fatal error descriptions
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBelt] = "Seat belts not fastened";
            fatalErrorDescriptions[(int)FatalErrorCause.NoBrace] = "Did not brace";
            fatalErrorDescriptions[(int)FatalErrorCause.EarlyInflateLiveVest] = "Life vest inflated inside aircraft";
            fatalErrorDescriptions[(int)FatalErrorCause.WaterDoor] = "Opened door under water";
            fatalErrorDescriptions[(int)FatalErrorCause.NoLifeVest] = "Life vest not inflated";
            fatalErrorDescriptions[(int)FatalErrorCause.NoTakeLifeVest] = "Life vest not retrieved";
            fatalErrorDescriptions[(int)FatalErrorCause.KeepLuggage] = "Delayed by keeping luggage";
            fatalErrorDescriptions[(int)FatalErrorCause.DrownOnAisle] = "Drowned (aisle)";
            fatalErrorDescriptions[(int)FatalErrorCause.DrownOnSeats] = "Drowned (seat)";
            fatalErrorDescriptions[(int)FatalErrorCause.InsideSmoke] = "Did not bend under smoke";
            fatalErrorDescriptions[(int)FatalErrorCause.LongInsideSmoke] = "Headed to farther exits and died in smoke";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstOnAisle] = "Wasted time and reached by fire (aisle)";
            fatalErrorDescriptions[(int)FatalErrorCause.FallFromWings] = "Fallen from wings";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstOnSeats] = "Wasted time and reached by fire (seat)";
            fatalErrorDescriptions[(int)FatalErrorCause.HurtInUnsafeArea] = "Stayed in unsafe area";
            fatalErrorDescriptions[(int)FatalErrorCause.BurstBecauseOfLuggager] = "Did not tell passengers to drop luggage";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltTaxi] = "Seat belts not fastened (taxi)";
            fatalErrorDescriptions[(int)FatalErrorCause.NoOxygenMask] = "Did not wear oxygen mask";
            fatalErrorDescriptions[(int)FatalErrorCause.FireDoor] = "Opened door near fire";
            fatalErrorDescriptions[(int)FatalErrorCause.DebrisDoor] = "Opened door near debris";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltTakeOff] = "Seat belts not fastened (take-off)";
            fatalErrorDescriptions[(int)FatalErrorCause.NoSeatBeltLanding] = "Seat belts not fastened (landing)";
            fatalErrorDescriptions[(int)FatalErrorCause.FallFromWingsWrongPlace] = "Fallen from wings";
            //Non-Fatal error description
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WrongDirection] = "Headed to non-closest exit";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.StandNoVest] = "Wasted time before taking life vest";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.TakenLuggage] = "Took luggage";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WastedTimeOnSeat] = "Wasted time on seat";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.WastedTimeOnAisle] = "Wasted time on aisle";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.SitOnRaftBlocking] = "Did not seat at end of raft";
            nonFatalErrorDescriptions[(int)NonFatalErrorCause.LifeVestNoWater] = "Wasted time with unnecessary life vest";
        }

        //Fatal sprites
        fatalSprites[(int)FatalErrorCause.NoSeatBelt] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBeltFasten");
        fatalSprites[(int)FatalErrorCause.NoBrace] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBrace");
        fatalSprites[(int)FatalErrorCause.EarlyInflateLiveVest] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoLifeVest");
        fatalSprites[(int)FatalErrorCause.WaterDoor] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[(int)FatalErrorCause.NoLifeVest] = Resources.Load<Sprite>("GUI/BehaviorSprites/LifeVest");
        fatalSprites[(int)FatalErrorCause.NoTakeLifeVest] = Resources.Load<Sprite>("GUI/BehaviorSprites/LifeVest");
        fatalSprites[(int)FatalErrorCause.KeepLuggage] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoLuggage");
        fatalSprites[(int)FatalErrorCause.DrownOnAisle] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[(int)FatalErrorCause.DrownOnSeats] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[(int)FatalErrorCause.InsideSmoke] = Resources.Load<Sprite>("GUI/BehaviorSprites/BendDown");
        fatalSprites[(int)FatalErrorCause.LongInsideSmoke] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[(int)FatalErrorCause.BurstOnAisle] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[(int)FatalErrorCause.FallFromWings] = Resources.Load<Sprite>("GUI/BehaviorSprites/Slide");
        fatalSprites[(int)FatalErrorCause.BurstOnSeats] = Resources.Load<Sprite>("GUI/BehaviorSprites/GoExit");
        fatalSprites[(int)FatalErrorCause.HurtInUnsafeArea] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");
        fatalSprites[(int)FatalErrorCause.BurstBecauseOfLuggager] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoLuggage");
        fatalSprites[(int)FatalErrorCause.NoSeatBeltTaxi] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBeltFasten");
        fatalSprites[(int)FatalErrorCause.NoOxygenMask] = Resources.Load<Sprite>("GUI/BehaviorSprites/OxygenMask");
        fatalSprites[(int)FatalErrorCause.FireDoor] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[(int)FatalErrorCause.DebrisDoor] = Resources.Load<Sprite>("GUI/BehaviorSprites/NoExit");
        fatalSprites[(int)FatalErrorCause.NoSeatBeltTakeOff] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBeltFasten");
        fatalSprites[(int)FatalErrorCause.NoSeatBeltLanding] = Resources.Load<Sprite>("GUI/BehaviorSprites/SeatBeltFasten");
        fatalSprites[(int)FatalErrorCause.FallFromWingsWrongPlace] = Resources.Load<Sprite>("GUI/BehaviorSprites/Warning");

        fearful = !((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).isNonFearful;

        //Load sounds
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.spatialBlend = 0.0f;

        turbulence = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Turbulence");
        bodyHit = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/BodyHit");
        bump = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Bump");
        splash = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/WaterSplash");
        heartBeats = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/HeartBeats");
        drown = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Drown");
        explosion = (AudioClip)Resources.Load("Sounds/FireExplosion");
        suffocation = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/Suffocation");
        painScream = (AudioClip)Resources.Load("Sounds/EvacGameSounds/Shared/PainScream");

        userGO = GameObject.Find("MaleUser");
        userAnimator = userGO.GetComponent<Animator>();
        //New GUI
        myGOMCanvas = null;

        userControls = userGO.GetComponent<EvacGameUserControlsNew>();

        luggageOnShelf = GameObject.Find("LuggageOnShelf");
    }

    // Update is called once per frame
    void Update()
    {

        //New GUI
        if (myGOMCanvas == null)
        {
            textPanel = GameObject.Find("MessageTextPanel").GetComponent<UnityEngine.UI.Image>();
            //new GUI
            gameOverText = textPanel.transform.Find("GameOverText").GetComponent<UnityEngine.UI.Text>();
            gameOverImage = textPanel.transform.Find("Image").GetComponent<UnityEngine.UI.Image>();
            touchToContinueText = textPanel.transform.Find("TouchToContinue").GetComponent<UnityEngine.UI.Text>();
            touchToContinueText.enabled = false;
            myGOMCanvas = GameObject.Find("Canvas");
            textPanel.rectTransform.offsetMin = new Vector2(textPanel.rectTransform.offsetMin.x, 100);
            bloodPanel = myGOMCanvas.transform.Find("BloodPanel").GetComponent<UnityEngine.UI.Image>();
        }

        if (!dismissErrorMessage && Input.touchCount > 0)
        {
            dismissErrorMessage = true;
        }

        DrawNewGUI();
    }

    public string GetNonFatalErrorMessage(NonFatalErrorCause cause)
    {
        return nonFatalErrorDescriptions[(int)cause];
    }

    public string GetFatalErrorMessage(FatalErrorCause cause)
    {
        return fatalErrorDescriptions[(int)cause];
    }

    public void GameOver(FatalErrorCause cause)
    {
        EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameFatalErrorLogEvent(System.DateTime.Now, userGO.transform.position, cause));

        SimulationManager.simulationManagerInstance.simulationClockSpeed = 0f;

        if (userControls == null)
        {
            userControls = userGO.GetComponent<EvacGameUserControlsNew>();
        }

        if (userPassenger == null)
        {
            userPassenger = userGO.GetComponent<UserPassenger>();
        }

        actualString = safetyTips[(int)cause];
        actualSprite = fatalSprites[(int)cause];

        switch (cause)
        {
            case FatalErrorCause.NoSeatBelt:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(NoSeatBeltGameOver());
                    break;
                }
            case FatalErrorCause.NoBrace:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(NoBraceGameOver());
                    break;
                }

            case FatalErrorCause.EarlyInflateLiveVest:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(EarlyInflateLiveVest());
                    break;
                }

            case FatalErrorCause.WaterDoor:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(WaterDoor());
                    break;
                }

            case FatalErrorCause.NoLifeVest:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(WaterSlip());
                    break;
                }

            case FatalErrorCause.KeepLuggage:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(KeepLuggageGameOver());
                    break;
                }

            case FatalErrorCause.NoTakeLifeVest:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(NoTakeLifeVestGameOver());
                    break;
                }

            case FatalErrorCause.DrownOnAisle:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(WaterInAisle());
                    break;
                }

            case FatalErrorCause.DrownOnSeats:
                {
                    userControls.DisableInteraction(false);
                    StartCoroutine(WaterOnSeats());
                    break;
                }

            case FatalErrorCause.InsideSmoke:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(SmokeGameOver());
                    break;
                }

            case FatalErrorCause.LongInsideSmoke:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(LongSmokeGameOver());
                    break;
                }

            case FatalErrorCause.BurstOnAisle:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(BurstOnAisle());
                    break;
                }
            case FatalErrorCause.FallFromWings:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(FallFromWings());
                    break;
                }
            case FatalErrorCause.FallFromWingsWrongPlace:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(FallFromWingsWrongPlace());
                    break;
                }
            case FatalErrorCause.BurstOnSeats:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(BurstOnSeats());
                    break;
                }
            case FatalErrorCause.HurtInUnsafeArea:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(HurtInUnsafeArea());
                    break;
                }
            case FatalErrorCause.BurstBecauseOfLuggager:
                {
                    userControls.DisableInteraction(true);
                    StartCoroutine(BurstBecauseOfLuggager());
                    break;
                }

            case FatalErrorCause.NoSeatBeltTaxi:
                {
                    userControls.DisableInteraction(false);

                    StartCoroutine(NoSeatBeltTaxiGameOver());
                    break;
                }
            case FatalErrorCause.NoSeatBeltLanding:
                {
                    userControls.DisableInteraction(false);

                    StartCoroutine(NoSeatBeltLandingGameOver());
                    break;
                }
            case FatalErrorCause.NoSeatBeltTakeOff:
                {
                    userControls.DisableInteraction(false);

                    StartCoroutine(NoSeatBeltTakeOffGameOver());
                    break;
                }
            case FatalErrorCause.NoOxygenMask:
                {
                    userControls.DisableInteraction(false);

                    StartCoroutine(NoOxygenMaskGameOver());
                    break;
                }
            case FatalErrorCause.FireDoor:
                {
                    userControls.DisableInteraction(true);

                    StartCoroutine(FireDoor());
                    break;
                }
            case FatalErrorCause.DebrisDoor:
                {
                    userControls.DisableInteraction(true);

                    StartCoroutine(DebrisDoor());
                    break;
                }
        }
    }

    IEnumerator NoTakeLifeVestGameOver()
    {
        FadeInOut.instance.FadeOut(1f);
        yield return new WaitForSeconds(1f);

        userPassenger.AssignSeat(userPassenger.initialSeat);
        userPassenger.GetComponent<Transform>().position = userPassenger.initialSeat.gameObject.GetComponent<Transform>().position;
        userAnimator.SetBool("Seated", true);
        userPassenger.isSeated = true;

        StartCoroutine(ResetSimulator());
    }

    IEnumerator KeepLuggageGameOver()
    {
        FadeInOut.instance.FadeOut(1f);
        yield return new WaitForSeconds(1f);

        userPassenger.hasLuggage = false;
        userPassenger.hadLuggage = false;

        userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject.SetActive(false);

        userPassenger.transform.position = GameObject.Find("AisleRespawnPlace").transform.position;

        if (SimulationManager.simulationManagerInstance is SMForA320UnplannedDitchingEG6bis)
        {
            GameObject.Find("OverheadBinDoor_29").transform.localEulerAngles = new Vector3(0f, 0f, 180f);
        }
        else if (SimulationManager.simulationManagerInstance is SMFor777OverrunEG5)
        {
            GameObject.Find("OverHeadBin_RC 19").transform.localEulerAngles = new Vector3(270f, -90f, 0f);
        }
        else if (SimulationManager.simulationManagerInstance is SMFor777Incursion)
        {
            GameObject.Find("OverHeadBin_L 22").transform.localEulerAngles = new Vector3(270f, 90f, 180f);
        }
        else if (SimulationManager.simulationManagerInstance is SMForA320Survivor)
        {
            GameObject.Find("OverheadBinDoor_11").transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff)
        {
            GameObject.Find("OverheadBin_06").transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (SimulationManager.simulationManagerInstance is SMForERJ145CabinSmoke)
        {
            GameObject.Find("OverheadBin_00").transform.localEulerAngles = new Vector3(0, 0, 0);
        }

        luggageOnShelf.SetActive(true);

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.KeepLuggage);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoSeatBeltGameOver()
    {
        audioSource.clip = turbulence;
        audioSource.volume = 1f;
        audioSource.Play();

        if (fearful)
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.1f;
        }

        yield return new WaitForSeconds(1.3f);

        if (fearful)
        {
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        audioSource.PlayOneShot(bump, 1f);

        if (fearful)
        {
            ShakeCamera.instance.Intensity = 1.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            float hitTime = 0.35f;


            yield return new WaitForSeconds(hitTime);


            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);

            audioSource.PlayOneShot(heartBeats, 1f);


            yield return new WaitForSeconds(1.5f - hitTime);

            ShakeCamera.instance.Intensity = 0.05f;

            yield return new WaitForSeconds(2f);
        }

        ShakeCamera.instance.Intensity = 0f;

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoSeatBelt);
        userPassenger.isBracing = false;
        userAnimator.SetBool("Brace", false);
        userAnimator.Play("IdleSeatedStill");

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoSeatBeltTaxiGameOver()
    {
        audioSource.clip = turbulence;
        audioSource.volume = 1f;
        audioSource.Play();

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.1f;
        }

        yield return new WaitForSeconds(1.3f);

        if (fearful == true)
        {
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        audioSource.PlayOneShot(bump, 1f);

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 1.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            float hitTime = 0.35f;


            yield return new WaitForSeconds(hitTime);


            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);

            audioSource.PlayOneShot(heartBeats, 1f);


            yield return new WaitForSeconds(1.5f - hitTime);

            ShakeCamera.instance.Intensity = 0.05f;

            yield return new WaitForSeconds(2f);
        }

        ShakeCamera.instance.Intensity = 0f;

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoSeatBeltTaxi);
        userPassenger.isBracing = false;
        userAnimator.SetBool("Brace", false);
        userAnimator.Play("IdleSeatedStill");

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoSeatBeltTakeOffGameOver()
    {
        audioSource.clip = turbulence;
        audioSource.volume = 1f;
        audioSource.Play();

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.1f;
        }

        yield return new WaitForSeconds(1.3f);

        if (fearful == true)
        {
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        audioSource.PlayOneShot(bump, 1f);

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 1.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            float hitTime = 0.35f;


            yield return new WaitForSeconds(hitTime);


            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);

            audioSource.PlayOneShot(heartBeats, 1f);


            yield return new WaitForSeconds(1.5f - hitTime);

            ShakeCamera.instance.Intensity = 0.05f;

            yield return new WaitForSeconds(2f);
        }

        ShakeCamera.instance.Intensity = 0f;

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoSeatBeltTakeOff);
        userPassenger.isBracing = false;
        userAnimator.SetBool("Brace", false);
        userAnimator.Play("IdleSeatedStill");

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoSeatBeltLandingGameOver()
    {
        audioSource.clip = turbulence;
        audioSource.volume = 1f;
        audioSource.Play();

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.1f;
        }

        yield return new WaitForSeconds(1.3f);

        if (fearful == true)
        {
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        audioSource.PlayOneShot(bump, 1f);

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 1.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            float hitTime = 0.35f;


            yield return new WaitForSeconds(hitTime);


            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);

            audioSource.PlayOneShot(heartBeats, 1f);


            yield return new WaitForSeconds(1.5f - hitTime);

            ShakeCamera.instance.Intensity = 0.05f;

            yield return new WaitForSeconds(2f);
        }

        ShakeCamera.instance.Intensity = 0f;

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoSeatBeltLanding);
        userPassenger.isBracing = false;
        userAnimator.SetBool("Brace", false);
        userAnimator.Play("IdleSeatedStill");

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoBraceGameOver()
    {
        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.1f;
        }

        yield return new WaitForSeconds(0.5f);

        if (fearful == true)
        {
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        audioSource.PlayOneShot(bump, 1f);

        if (fearful == true)
        {
            ShakeCamera.instance.Intensity = 1.5f;
        }
        else
        {
            ShakeCamera.instance.Intensity = 0.5f;
        }

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            float hitTime = 0.35f;


            yield return new WaitForSeconds(hitTime);


            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);

            audioSource.PlayOneShot(heartBeats, 1f);


            yield return new WaitForSeconds(1.5f - hitTime);

            ShakeCamera.instance.Intensity = 0.05f;

            yield return new WaitForSeconds(2f);
        }

        ShakeCamera.instance.Intensity = 0f;

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        if (ExplosionManager.instance)
        {
            ExplosionManager.instance.Reset();
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoBrace);
        userPassenger.isBracing = false;
        userAnimator.SetBool("Brace", false);
        userAnimator.Play("IdleSeatedStill");

        StartCoroutine(ResetSimulator());
    }

    IEnumerator WaterDoor()
    {
        DrownEffect.instance.upValue = 2f;
        DrownEffect.instance.Play();

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(0.5f);

        userAnimator.SetTrigger("EGODrown");

        if (fearful)
        {
            float drownTime = 2.2f;

            yield return new WaitForSeconds(drownTime);
            audioSource.PlayOneShot(drown, 1f);
            yield return new WaitForSeconds(8f - drownTime);
        }
        else
        {
            yield return new WaitForSeconds(3f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        openedDoor.StartClosingFloorLevel();



        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");

        yield return new WaitForSeconds(0.1f);

        userGO.transform.position = openedDoor.transform.Find("InsideRespawnPlace").position;

        StartCoroutine(ResetSimulator());
    }

    IEnumerator FireDoor()
    {
        if (openedDoor.isOnWings && !openedDoor.isFloorLevel)
        {
            yield return new WaitForSeconds(1f);

            ShakeCamera.instance.Intensity = 0.02f;

            yield return new WaitForSeconds(1f);

            if (fearful)
            {

                audioSource.PlayOneShot(explosion, 1f);

                yield return new WaitForSeconds(0.2f);
            }

            GameObject myGameOverFireGO = (GameObject)Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity);
            Fire myFire = myGameOverFireGO.GetComponent<Fire>();
            myFire.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            userAnimator.CrossFade("EvacGameSpecific.DeathFireSeated", 0.2f);


            if (fearful)
            {
                audioSource.PlayOneShot(painScream, 1f);

                yield return new WaitForSeconds(2.5f);
            }
            else
            {
                yield return new WaitForSeconds(2.5f);
            }

            FadeInOut.instance.FadeOut(1f);

            yield return new WaitForSeconds(1f);

            Destroy(myFire.gameObject);

            ShakeCamera.instance.Intensity = 0f;
            if (userPassenger.isSeated)
            {
                userAnimator.Play("Seated.IdleSeatedStill");
            }
            else
            {
                userAnimator.Play("OnSeatBlock.IdleOnSeatBlockStill");
            }
            yield return new WaitForSeconds(0.2f);

            ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.FireDoor);

            Destroy(openedDoor.doorModel.GetComponent<Rigidbody>());
            Destroy(openedDoor.doorModel.GetComponent<UnityEngine.AI.NavMeshObstacle>());

            if (SimulationManager.simulationManagerInstance is SMForERJ145AbortedTakeOff)
            {
                if (openedDoor.name.Contains("Left"))
                {
                    openedDoor.doorModel.transform.localPosition = new Vector3(-0.97f, 2.31f, 1.68f);
                    openedDoor.doorModel.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                }
                else
                {
                    openedDoor.doorModel.transform.localPosition = new Vector3(0.97f, 2.31f, 1.68f);
                    openedDoor.doorModel.transform.localRotation = Quaternion.Euler(-90, 0, -180);
                }
            }
            else
            {
                openedDoor.doorModel.transform.localPosition = new Vector3(1.81f, 4.74f, 2.41f);
                openedDoor.doorModel.transform.localRotation = Quaternion.Euler(0, 270, 0);
            }
            openedDoor.open = false;
            StartCoroutine(ResetSimulator());
        }
    }

    IEnumerator DebrisDoor()
    {
        if (openedDoor.isFloorLevel)
        {
            yield return new WaitForSeconds(1f);

            ((SMFor777Incursion)SimulationManager.simulationManagerInstance).scrap.GetComponent<Animator>().SetBool("Scrap", true);

            ShakeCamera.instance.Intensity = 0.08f;

            yield return new WaitForSeconds(0.5f);

            if (fearful)
            {
                audioSource.PlayOneShot(bodyHit, 1f);
                yield return new WaitForSeconds(0.5f);

                goreFader.Reset(0.5f);
                goreFader.StartFadeUp(1);

                yield return new WaitForSeconds(0.5f);

                audioSource.PlayOneShot(painScream, 1f);
            }

            userAnimator.SetTrigger("EGOSmoke");

            yield return new WaitForSeconds(1.2f);

            FadeInOut.instance.FadeOut(1f);

            yield return new WaitForSeconds(1f);

            if (fearful)
            {
                goreFader.Reset(0.5f);
                goreFader.StartFadeDown(1);
            }

            ((SMFor777Incursion)SimulationManager.simulationManagerInstance).scrap.GetComponent<Animator>().SetBool("Scrap", false);

            openedDoor.StartClosingFloorLevel();

            ShakeCamera.instance.Intensity = 0f;
            userAnimator.Play("Idle");


            yield return new WaitForSeconds(0.1f);

            Transform insideRespawnPlaceTransform = openedDoor.transform.Find("InsideRespawnPlace");
            userGO.transform.position = insideRespawnPlaceTransform.position;

            userGO.transform.rotation = insideRespawnPlaceTransform.rotation;

            StartCoroutine(ResetSimulator());
        }
    }

    IEnumerator WaterInAisle()
    {
        DrownEffect.instance.upValue = 2.5f;
        DrownEffect.instance.Play();

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(1.5f);

        userAnimator.SetTrigger("EGODrown");

        if (fearful)
        {
            float drownTime = 2.2f;

            yield return new WaitForSeconds(drownTime);
            audioSource.PlayOneShot(drown, 1f);
            yield return new WaitForSeconds(8f - drownTime);
        }
        else
        {
            yield return new WaitForSeconds(3f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(ResetSimulator());

    }

    IEnumerator BurstOnAisle()
    {
        Vector3 beforeKOPosition = userPassenger.transform.position;
        ShakeCamera.instance.Intensity = 0.02f;
        userAnimator.SetBool("BentDown", false);

        if (fearful)
        {
            audioSource.PlayOneShot(explosion, 1f);
            yield return new WaitForSeconds(1f);
        }

        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }

        userAnimator.SetTrigger("EGOFire");

        GameObject myGameOverFireGO = (GameObject)Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity);
        Fire myFire = myGameOverFireGO.GetComponent<Fire>();
        myFire.SetActive(true);

        if (fearful)
        {
            audioSource.PlayOneShot(painScream, 1f);

            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        Destroy(myFire.gameObject);

        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        if (userPassenger.isBentDown)
        {
            userAnimator.SetBool("BentDown", true);
            yield return new WaitForSeconds(0.1f);
        }

        userPassenger.transform.position = beforeKOPosition;
        yield return new WaitForSeconds(0.1f);

        if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.From1To2L || x.aisleName == Aisle.AisleName.From2To3L || x.aisleName == Aisle.AisleName.From3To4L || x.aisleName == Aisle.AisleName.From4To5L) != null)
        {
            userPassenger.transform.position = new Vector3(GameObject.Find("From3To4L").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);
        }
        else if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.From1To2R || x.aisleName == Aisle.AisleName.From2To3R || x.aisleName == Aisle.AisleName.From3To4R || x.aisleName == Aisle.AisleName.From4To5R) != null)
        {
            userPassenger.transform.position = new Vector3(GameObject.Find("From3To4R").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);
        }
        else if (userPassenger.currentAisles.Find(x => x.aisleName == Aisle.AisleName.WingsTo1 || x.aisleName == Aisle.AisleName.WingsTo2) != null)
        {
            userPassenger.transform.position = new Vector3(GameObject.Find("WingsTo1").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);
        }


        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.BurstOnAisle);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator BurstBecauseOfLuggager()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        userAnimator.SetBool("BentDown", false);

        if (fearful)
        {
            audioSource.PlayOneShot(explosion, 1f);
            yield return new WaitForSeconds(1f);
        }

        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }

        userAnimator.SetTrigger("EGOFire");

        GameObject myGameOverFireGO = (GameObject)Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity);
        Fire myFire = myGameOverFireGO.GetComponent<Fire>();
        myFire.SetActive(true);

        if (fearful)
        {
            audioSource.PlayOneShot(painScream, 1f);

            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        Destroy(myFire.gameObject);

        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        if (userPassenger.isBentDown)
        {
            userAnimator.SetBool("BentDown", true);
            yield return new WaitForSeconds(0.1f);
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.BurstBecauseOfLuggager);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator BurstOnSeats()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);

        if (fearful)
        {
            audioSource.PlayOneShot(explosion, 1f);
            yield return new WaitForSeconds(1f);
        }

        userAnimator.CrossFade("EvacGameSpecific.DeathFireSeated", 0.2f);

        GameObject myGameOverFireGO = (GameObject)Instantiate(Resources.Load("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity);
        Fire myFire = myGameOverFireGO.GetComponent<Fire>();
        myFire.SetActive(true);

        if (fearful)
        {
            audioSource.PlayOneShot(painScream, 1f);

            yield return new WaitForSeconds(2.5f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        Destroy(myFire.gameObject);

        ShakeCamera.instance.Intensity = 0f;
        if (userPassenger.isSeated)
        {
            userAnimator.Play("Seated.IdleSeatedStill");
        }
        else
        {
            userAnimator.Play("OnSeatBlock.IdleOnSeatBlockStill");
        }
        yield return new WaitForSeconds(0.2f);

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.BurstOnSeats);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator SmokeGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);

        userAnimator.SetTrigger("EGOSmoke");

        if (fearful)
        {
            audioSource.PlayOneShot(suffocation, 1f);

            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator LongSmokeGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;

        while (!userAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            userAnimator.SetBool("BentDown", false);
            yield return new WaitForSeconds(0.1f);
        }

        userAnimator.SetTrigger("EGOSmoke");

        if (fearful)
        {
            audioSource.PlayOneShot(suffocation, 1f);

            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        if (userPassenger.isBentDown)
        {
            userAnimator.SetBool("BentDown", true);
            yield return new WaitForSeconds(0.1f);
        }

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.LongInsideSmoke);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator NoOxygenMaskGameOver()
    {
        ShakeCamera.instance.Intensity = 0.02f;
        yield return new WaitForSeconds(0.2f);

        userAnimator.SetTrigger("EGOBump");

        if (fearful)
        {
            audioSource.PlayOneShot(suffocation, 1f);

            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0f;
        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.NoOxygenMask);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator WaterOnSeats()
    {
        DrownEffect.instance.upValue = 2f;
        DrownEffect.instance.Play();

        yield return new WaitForSeconds(1f);

        ShakeCamera.instance.Intensity = 0.08f;
        yield return new WaitForSeconds(1.5f);


        if (fearful)
        {
            float drownTime = 2.2f;

            yield return new WaitForSeconds(drownTime);
            audioSource.PlayOneShot(drown, 1f);
            yield return new WaitForSeconds(8f - drownTime);
        }
        else
        {
            yield return new WaitForSeconds(3f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        DrownEffect.instance.Reset();
        ShakeCamera.instance.Intensity = 0f;

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(ResetSimulator());

    }

    IEnumerator WaterSlip()
    {
        ShakeCamera.instance.Intensity = 0.08f;

        userAnimator.SetTrigger("EGOSlip");

        if (fearful)
        {
            float timeSplsh = 1.5f;

            yield return new WaitForSeconds(timeSplsh);

            audioSource.PlayOneShot(splash, 1f);

            yield return new WaitForSeconds(7.5f - timeSplsh);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;

        ShakeCamera.instance.Intensity = 0f;

        StartCoroutine(ResetSimulator());
    }

    IEnumerator FallFromWings()
    {
        ShakeCamera.instance.Intensity = 0.08f;

        userAnimator.SetTrigger("EGOSlip");

        if (fearful)
        {
            yield return new WaitForSeconds(1f);

            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(bodyHit, 1f);

            yield return new WaitForSeconds(1f);

            ShakeCamera.instance.Intensity = 0.05f;
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;

        ShakeCamera.instance.Intensity = 0f;

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.FallFromWings);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator FallFromWingsWrongPlace()
    {
        ShakeCamera.instance.Intensity = 0.08f;

        userAnimator.SetTrigger("EGOSlip");

        if (fearful)
        {
            yield return new WaitForSeconds(1f);

            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(bodyHit, 1f);

            yield return new WaitForSeconds(1f);

            ShakeCamera.instance.Intensity = 0.05f;
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        userGO.transform.position = GameObject.Find(userPassenger.chosenExit).transform.Find("OutsideRespawnPlace").position;

        ShakeCamera.instance.Intensity = 0f;

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.FallFromWingsWrongPlace);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator HurtInUnsafeArea()
    {
        ShakeCamera.instance.Intensity = 0.08f;

        if (fearful)
        {
            audioSource.PlayOneShot(explosion, 1f);
            yield return new WaitForSeconds(1f);

            goreFader.Reset(0.5f);
            goreFader.StartFadeUp(1);
            audioSource.PlayOneShot(bodyHit, 1f);
        }

        userAnimator.SetTrigger("EGOFire");

        if (fearful)
        {
            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return new WaitForSeconds(2f);
        }

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        if (fearful)
        {
            goreFader.Reset(0.5f);
            goreFader.StartFadeDown(1);
        }

        ShakeCamera.instance.Intensity = 0f;

        userAnimator.Play("Idle");
        yield return new WaitForSeconds(0.1f);

        ((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).BackInTime(FatalErrorCause.HurtInUnsafeArea);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator EarlyInflateLiveVest()
    {
        AudioSource eventAudioSource = GameObject.Find("2DSoundEvent").GetComponent<AudioSource>();
        eventAudioSource.loop = false;
        eventAudioSource.clip = Resources.Load<AudioClip>("Sounds/EvacGameSounds/Shared/English/GP_InflateOutside");
        eventAudioSource.volume = 1.0f;

        eventAudioSource.Play();

        if(SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
        {

            if(SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)
            {
                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("No! Non dovevi gonfiarla adesso!\\nNon hai sentito? Bisogna gonfiarla solo quando si sta per uscire!");
            }
            else
            {
                SubtitleManager.subtitleManagerInstance.StartNewSubtitle("No! You have not to inflate it now!\\nHaven't you heard? You should inflate it only when leaving the aircraft!");
            }
        }

        yield return new WaitForSeconds(6f);

        FadeInOut.instance.FadeOut(1f);

        yield return new WaitForSeconds(1f);

        userPassenger.hasInflatedLiveVest = false;
        userPassenger.transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest").GetComponent<SkinnedMeshRenderer>().SetBlendShapeWeight(0, 100f);

        StartCoroutine(ResetSimulator());
    }

    IEnumerator ResetSimulator()
    {
        visualizeMessage = true;

        dismissErrorMessage = false;

        showMessageFader.Reset(1.0f);

        showMessageFader.StartFadeUp(1);

        yield return new WaitForSeconds(3.0f);

        touchToContinueText.enabled = true;

        float time = 0f;

        while (time < 4f)
        {
            if (dismissErrorMessage)
            {
                break;
            }

            time += Time.deltaTime;

            yield return null;
        }

        showMessageFader.Reset(1.0f);

        showMessageFader.StartFadeDown(1);

        yield return new WaitForSeconds(1f);

        touchToContinueText.enabled = false;

        visualizeMessage = false;

        userControls.EnableInteraction();

        SimulationManager.simulationManagerInstance.simulationClockSpeed = 1f;

        FadeInOut.instance.FadeIn(1f);

        yield return new WaitForSeconds(1f);
    }

    void DrawNewGUI()
    {
        if (visualizeMessage)
        {

            textPanel.color = new Color(1, 1, 1, Mathf.Min(showMessageFader.GetCosValue() * 1f, 0.85f));

            gameOverText.color = new Color(1, 1, 1, showMessageFader.GetCosValue());
            gameOverText.text = actualString;

            gameOverImage.color = new Color(1, 1, 1, showMessageFader.GetCosValue());
            gameOverImage.sprite = actualSprite;

            touchToContinueText.color = new Color(1, 1, 1, showMessageFader.GetCosValue());
        }
        else
        {
            textPanel.color = new Color(1, 1, 1, 0f);

            gameOverText.color = new Color(1, 1, 1, 0f);

            gameOverImage.color = new Color(1, 1, 1, 0f);

            touchToContinueText.color = new Color(1, 1, 1, 0f);
        }



        if (goreFader.GetValue() > 0f)
        {
            float extraAlpha = Mathf.Lerp(0f, 0.4f, (Mathf.Sin(Time.time * 5f) + 1f) * 0.5f);

            bloodPanel.color = new Color(1f, 1f, 1f, goreFader.GetCosValue() * 0.6f + extraAlpha);
        }
        else
        {
            bloodPanel.color = new Color(1f, 1f, 1f, 0f);
        }
    }
}
