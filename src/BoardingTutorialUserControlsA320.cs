/*
 * Drives the first-person boarding tutorial. Start finds the scene objects, UI and sounds. Each
 * Update then advances a phase machine from the tunnel, through the galley and aisle, onto the
 * seat block and into the seat, and ends once the player looks out of the window. Each phase fills
 * avaiableBehaviors with the actions it allows, and Update maps these into fixed slots that
 * DrawNewGUI turns into buttons. A click or a matching stick push calls ExecuteBehavior, which
 * logs the action and starts a coroutine that hides the GUI, animates and moves the player, and
 * sets the next phase, so most phases advance only when such a coroutine ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System.Collections;
using System.Collections.Generic;
using Schemas;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;
using System;

/// <summary>
/// Fields used here but not declared here, such as myAnimator, myTransform, cameraParentTransform,
/// the look limits, sensitivities, layer masks and button textures, come from UserControls and are
/// used as they stand.
/// </summary>
public class BoardingTutorialUserControlsA320 : UserControls {

	/// <summary>
	/// Number of behavior slots; myAvailableBehaviors and behaviorButtons both have this length, so
	/// slot i is drawn by the scene object BehaviorButton(i+1).
	/// </summary>
	private const int MaxBehaviors = 9;
	/// <summary>
	/// Seconds without any stick, d-pad or scroll input after which Update keeps resetting
	/// phaseTime.
	/// </summary>
	private const float adviceDuration = 4.0f;

    public static int stereoShift = 35;

    /// <summary>
    /// Order matters: ChangeTutorialTextAnim uses the numeric value of the phase as an index into
    /// tutorialTitleTexts, whose ten entries line up with these ten phases.
    /// </summary>
    private enum BoardingTutorialPhase {
		Beginning,
		InTunnel,
		InFrontGalley,
		OnAisleBeforeSeat,
		OnAisleNearSeat,
		OnAisleAfterSeat,
		OnSeatBlock,
		OnRightSeat,
		Seated,
		End
	}

	MelmevelEnums.InputDevice myInputDevice;
	/// <summary>
	/// Behaviors offered by the current phase in this frame; cleared at the top of each Update and
	/// refilled only by the phase switch.
	/// </summary>
	private List<PersonBehaviorType> avaiableBehaviors;
	private BoardingTutorialPhase currentPhase;
	private BoardingTutorialPhase prevPhase;
	/// <summary>
	/// Last phase whose title was animated in. It starts at the enum default Beginning, so the
	/// first frame's change to InTunnel triggers the first title.
	/// </summary>
	private BoardingTutorialPhase phaseTextSetted;

	//HARDCODED
	private Transform door1LTransform;
	private Door door1L;

	private Collider wingsTo1Collider;

	private Transform seatPlaceholderOnAisle;
	private Transform luggagePlaceholderOnAisle;

	private bool hasLuggage;

	private GameObject luggageOnHand;
	private GameObject luggageOnShelf;

	/// <summary>
	/// Side steps left between the player and the window seat: 2 at D19 after the luggage is
	/// stowed, 1 at E19, and 0 at F19, which makes the phase OnRightSeat.
	/// </summary>
	private int stepsToSeat;

	/// <summary>
	/// While false, Update empties both behavior lists, so no button or stick action is offered;
	/// each action coroutine clears it while it runs.
	/// </summary>
	private bool showGUI;
    
	public GUISkin tutorialGuiSkin;

	private float phaseTime;

	private float idleTime;

	private bool isSeated;

	/// <summary>
	/// Index of the highlighted slot in myAvailableBehaviors, moved by d-pad or scroll wheel and
	/// snapped to the nearest filled slot.
	/// </summary>
	public int currentSelection;
	/// <summary>
	/// Slot table rebuilt each frame from avaiableBehaviors. Each name has a fixed index (SitDown
	/// and StandUp 1, FastenSeatBelt 2, PutLuggage 5), and null means an empty slot.
	/// </summary>
	private PersonBehaviorType[] myAvailableBehaviors;

	/// <summary>
	/// Set false for 0.3 s by DisableDpad after each selection change, so a held d-pad moves one
	/// slot at a time.
	/// </summary>
	private bool dpadEnabled;

	private bool keyboardEnabled;

	/// <summary>
	/// Blend weight for the camera's turn away from lastDisabledCameraRotation; EnableInteraction
	/// resets it to 0 and Update grows it by frame time on desktop and mobile.
	/// </summary>
	private float enabledTime;

	/// <summary>
	/// Rotations captured when interaction is re-enabled; they are the start points of the camera
	/// blend in Update.
	/// </summary>
	private Quaternion lastDisabledTransformRotation;
	private Quaternion lastDisabledCameraRotation;

	private Text tutorialTitle;
	private string[] tutorialTitleTexts;

	private Image swipeImage;
	private Image touchImage;
	private Image moveImage;
	private Image stepImage;

	private RectTransform panelWithBehaviorButtons;

	private GameObject[] behaviorButtons;

    private string entertFLDoorMessage;
    private string fastenMessage;
	private string sideStepMessage;
	private string sitDownMessage;
	private string standUpMessage;
	private string putLuggageMessage;
    private string stepOnSeatBlockMessage;

	/// <summary>
	/// Set once the End condition is met, so the fade coroutine starts only once and the phase
	/// switch stops running.
	/// </summary>
	private bool completed;

	private Transform hostessTransform;

    /// <summary>
    /// Restarts the camera blend. The current rotations become the blend start, enabledTime 0 makes
    /// Update begin from them, and zeroing rotationX and rotationY aims the look target straight
    /// ahead.
    /// </summary>
    public override void EnableInteraction() {
		interactionEnabled = true;
		myPauseButton.gameObject.SetActive(true);
		forceHeadRotation = false;
		enabledTime = 0f;
		lastDisabledTransformRotation = myTransform.rotation;
		lastDisabledCameraRotation = cameraParentTransform.localRotation;
		rotationX = 0;
		rotationY = 0;
	}

	/// <summary>
	/// Every GameObject.Find below expects its named object to exist in the scene; the code does
	/// not check for a missing one.
	/// </summary>
	protected override void Start () {
		base.Start ();

		tutorialTextAnimator = GameObject.Find ("TutorialTitlePanel").GetComponent<Animator> ();

		// Tags the logger so the saved log belongs to the tutorial, level 0.
		EvacGameLogger.loggerInstance.levelName = "Tutorial";
		EvacGameLogger.loggerInstance.levelNum = 0;

        // Button labels depend on the Language preference. Any other value, including an unset
        // key, gives the English labels.
        if (PlayerPrefs.GetString("Language").Equals("Italiano"))
        {
            entertFLDoorMessage = "SALI";
            putLuggageMessage = "DEPOSITA";
            sideStepMessage = "PASSO";
            fastenMessage = "ALLACCIA";
            sitDownMessage = "SIEDITI";
            standUpMessage = "ALZATI";
            stepOnSeatBlockMessage = "ENTRA";
        }
        else {
            entertFLDoorMessage = "BOARD";
            putLuggageMessage = "DROP";
            sideStepMessage = "STEP";
            fastenMessage = "FASTEN";
            sitDownMessage = "SIT";
            standUpMessage = "STAND";
            stepOnSeatBlockMessage = "ENTER";
        }

        if (PlayerPrefs.GetString("InputDevice").Equals("XboxController")) {
			myInputDevice = MelmevelEnums.InputDevice.XboxController;
		} else
			myInputDevice = MelmevelEnums.InputDevice.MouseAndKeyboard;

		currentSelection = 0;
		dpadEnabled = true;

		// The animator starts standing in the aisle, off the seat block, in Idle with no blend.
		myAnimator.SetBool ("Seated", false);
		myAnimator.SetBool ("OnSeatBlock", false);
		myAnimator.CrossFade ("Idle", 0.0f);

		avaiableBehaviors = new List<PersonBehaviorType> ();

		// Scales the head bone to zero, which collapses the character's own head mesh around the
		// first-person camera.
		myTransform.Find ("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head").localScale = new Vector3 (0f, 0f, 0f);

		door1LTransform = GameObject.Find ("1L").GetComponent<Transform> ();
		door1L = door1LTransform.GetComponent<Door> ();

		wingsTo1Collider = GameObject.Find ("WingsTo1").GetComponent<Collider> ();

		seatPlaceholderOnAisle = GameObject.Find ("SeatPlaceholderOnAisle").GetComponent<Transform>();
		luggagePlaceholderOnAisle = GameObject.Find ("LuggagePlaceholderOnAisle").GetComponent<Transform>();

		// The luggage starts in hand and is hidden on the shelf; RotateAndPutLuggage swaps the
		// two.
		luggageOnHand = myTransform.Find ("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LuggageHorizontal").gameObject;
		luggageOnHand.SetActive (true);
		luggageOnShelf = GameObject.Find ("LuggageOnShelf");
		luggageOnShelf.SetActive (false);

		hasLuggage = true;

		phaseTime = 0f;

		currentPhase = BoardingTutorialPhase.Beginning;
		prevPhase = BoardingTutorialPhase.End;

		stepsToSeat = 2;

		idleTime = 0f;

		isSeated = false;

		showGUI = true;
		myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];

		#region NEW TUTORIAL INIT
		var uiCanvas = GameObject.Find ("Canvas").GetComponent<RectTransform>();
		var tutorialPanel = GameObject.Find ("BehaviorPanel").GetComponent<RectTransform>();
		// Places the canvas and the bottom offset of the behavior panel per output device; any
		// other device keeps the scene's layout.
		switch (myOutputDevice) {
		case MelmevelEnums.OutputDevice.DesktopMonitor:
			uiCanvas.localPosition = new Vector3(0f,0f,1.1f);
			tutorialPanel.offsetMin = new Vector2(tutorialPanel.offsetMin.x, -50f);
			break;
		case MelmevelEnums.OutputDevice.OculusRift:
			uiCanvas.localPosition = new Vector3(0f,0f,0.75f);
			tutorialPanel.offsetMin = new Vector2(tutorialPanel.offsetMin.x, -120f);
			break;
		case MelmevelEnums.OutputDevice.SonyHMD:
			uiCanvas.localPosition = new Vector3(0f,0f,1.6f);
			tutorialPanel.offsetMin = new Vector2(tutorialPanel.offsetMin.x, -20f);
			break;
		}

		// Starting at 1 means the first frames put the camera straight at its target rotation,
		// with no blend.
		enabledTime = 1f;

		tutorialTitle = GameObject.Find ("TutorialTitleText").GetComponent<Text> ();
		// Ten titles, one per phase in enum order.
		tutorialTitleTexts = new []{
			"Reach the crew inside the aircraft",
			"Reach the crew inside the aircraft",
			"Turn in the direction shown by the crew",
			"Reach the seat shown by the crew",
			"Drop your luggage",
			"Go back towards your seat",
			"Reach the seat near the window",
			"Sit down on your seat",
			"Fasten your seat belt",
			"Look outside the window to complete"
		};

		swipeImage = GameObject.Find ("Swipe").GetComponent<Image> ();
		touchImage = GameObject.Find ("Touch").GetComponent<Image> ();
		moveImage = GameObject.Find ("Move").GetComponent<Image> ();
		stepImage = GameObject.Find ("Step").GetComponent<Image> ();

		moveStickEnabler.forceDisable = false;
		moveStickAreaEnabler.forceDisable = false;
		panelWithBehaviorButtons = GameObject.Find ("PanelWithBehaviorButtons").GetComponent<RectTransform>();
		// The panel starts collapsed; DrawNewGUI sizes it to the number of filled slots.
		panelWithBehaviorButtons.sizeDelta = new Vector2(0,150);
		behaviorButtons = new GameObject[MaxBehaviors];
		// Each BehaviorButtonN object must exist in the scene; all buttons start hidden.
		for (int i = 0; i < MaxBehaviors; i++) {
			behaviorButtons[i] = GameObject.Find ("BehaviorButton" + (i+1));
			behaviorButtons[i].SetActive(false);
		}

		// Hides and locks the cursor, so mouse motion only drives the look axes.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;

		QualitySettings.lodBias = 1f;

		#endregion

		// Each ambient loop starts at a random offset with a pitch from 0.9 to 1.1, so the four
		// loops do not play in step.
		AudioSource sound = GameObject.Find ("InsidePlaneSoundFront").GetComponent<AudioSource> ();
		sound.time = UnityEngine.Random.Range (0f, sound.clip.length);
		sound.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
		sound.loop = true;
		sound.Play ();
		sound = GameObject.Find ("InsidePlaneSoundMid").GetComponent<AudioSource> ();
		sound.time = UnityEngine.Random.Range (0f, sound.clip.length);
		sound.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
		sound.loop = true;
		sound.Play ();

		sound = GameObject.Find ("TunnelSound").GetComponent<AudioSource> ();
		sound.time = UnityEngine.Random.Range (0f, sound.clip.length);
		sound.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
		sound.loop = true;
		sound.Play ();
		sound = GameObject.Find ("TunnelSoundSlow").GetComponent<AudioSource> ();
		sound.time = UnityEngine.Random.Range (0f, sound.clip.length);
		sound.pitch = UnityEngine.Random.Range (0.9f, 1.1f);
		sound.loop = true;
		sound.Play ();

		completed = false;

		// A coroutine runs to its first yield at once, so FadeIn sets lodBias to 5 in this same
		// frame and replaces the value set above.
		StartCoroutine (FadeIn ());
	}

	/// <summary>
	/// Keeps a high LOD bias during the fade. After 0.25 s it turns the player to yaw 90 and fades
	/// in over 1 s, then sets the bias to 1.8, or to 1 when MobileQuality is Low.
	/// </summary>
	IEnumerator FadeIn() {
		QualitySettings.lodBias = 5;

		yield return new WaitForSeconds (0.25f);

		myTransform.rotation = Quaternion.Euler(0f, 90f, 0f);
		FadeInOut.instance.FadeIn (1.0f);

		yield return new WaitForSeconds (1.0f);

		QualitySettings.lodBias = 1.8f;
		if (PlayerPrefs.GetString ("MobileQuality", string.Empty) == "Low") {
			QualitySettings.lodBias = 1f;
		}
	}


	/// <summary>
	/// Fades out over 1.5 s, saves the log with the completion flag after 0.5 s, and loads the menu
	/// once the fade is over (0.5 + 1.0 s).
	/// </summary>
	IEnumerator FadeOutAndLoadMenu(bool completed) {
		FadeInOut.instance.FadeOut (1.5f);

		yield return new WaitForSeconds (0.5f);

		EvacGameLogger.loggerInstance.SaveLog (completed);

		yield return new WaitForSeconds (1.0f);

		SceneManager.LoadScene ("EG_Menu_Mobile");
	}

	/// <summary>
	/// Leaving early saves the log as not completed.
	/// </summary>
	public override void ReturnToMenu() {
		DisableInteraction (false);
		StartCoroutine (FadeOutAndLoadMenu (false));
	}

	/// <summary>
	/// Runs once per frame in this order: phase switch, hiding of behaviors, look and walk input,
	/// slot building and selection, idle timing, camera position smoothing, then DrawNewGUI, which
	/// reads the slot table built earlier in the same frame.
	/// </summary>
	void Update() {
		// Keeps asking the front door to open on each frame it is still closed.
		if (!door1L.open)
			door1L.StartForcingOpenFloorLevel ();

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (myPausePanel.paused)
                myPausePanel.ResumeGame();
            else
                myPausePanel.PauseGame();
        }

        avaiableBehaviors.Clear ();

		phaseTime += Time.deltaTime;

		if (!completed) {
			switch (currentPhase) {

			// Beginning lasts a single frame.
			case BoardingTutorialPhase.Beginning:
				currentPhase = BoardingTutorialPhase.InTunnel;
				break;

			case BoardingTutorialPhase.InTunnel:
				// The flight assistant is looked up once and cached for later frames.
				if (!hostessTransform)
					hostessTransform = GameObject.Find ("Flight Assistant 1").GetComponent<Transform> ();

				// Switches once the player is within 1 m of the assistant on the floor plane.
				if (Utils.FloorDistance (hostessTransform.position, myTransform.position) < 1f) {
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.InFrontGalley;
				}
				break;

			case BoardingTutorialPhase.InFrontGalley:
				// Advances when the player's yaw is within 20 degrees of 180; for example 175
				// passes and 205 does not.
				var yRot = myTransform.rotation.eulerAngles.y;
				if (yRot > 160 && yRot < 200) {
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.OnAisleBeforeSeat;
				}
				break;

			case BoardingTutorialPhase.OnAisleBeforeSeat:
				// dz is the player's z minus the seat row's z. This phase and OnAisleNearSeat
				// share the 1 m boundary: dz below 1 moves on here, and above 1 moves back there.
				if (myTransform.position.z - seatPlaceholderOnAisle.position.z < 1f) {
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.OnAisleNearSeat;
				}
				break;

			case BoardingTutorialPhase.OnAisleNearSeat:
				// Near the seat, dz below -1 moves on to OnAisleAfterSeat. Between the bounds,
				// PutLuggage is offered while the bag is carried, and StepOnSeatBlock when dz is
				// negative and the bag is stowed. At dz exactly 0 nothing is offered.
				if (myTransform.position.z - seatPlaceholderOnAisle.position.z > 1f) {
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.OnAisleBeforeSeat;
				} else if (myTransform.position.z - seatPlaceholderOnAisle.position.z < -1f) {
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.OnAisleAfterSeat;
				} else if (myTransform.position.z - seatPlaceholderOnAisle.position.z > 0) {
					if (hasLuggage)
					{
						var behavior = new PersonBehaviorType ();
						behavior.Name = "PutLuggage";
						avaiableBehaviors.Add(behavior);
					}
				} else if (myTransform.position.z - seatPlaceholderOnAisle.position.z < 0) {
					if (hasLuggage) {
						var behavior = new PersonBehaviorType ();
						behavior.Name = "PutLuggage";
						avaiableBehaviors.Add(behavior);
					}
					else {
						var behavior = new PersonBehaviorType ();
						behavior.Name = "StepOnSeatBlock";
						behavior.Target = "Right";
						avaiableBehaviors.Add(behavior);
					}
				}
				break;

			case BoardingTutorialPhase.OnAisleAfterSeat:
				// Returns at dz above -0.4 rather than -1, so a player standing near -1 does not
				// flip between the two phases every frame.
				if (myTransform.position.z - seatPlaceholderOnAisle.position.z > -0.4f)
				{
					phaseTime = 0f;
					prevPhase = currentPhase;
					currentPhase = BoardingTutorialPhase.OnAisleNearSeat;
				}
				break;

			// At D19 (stepsToSeat 2) only a right step is offered; at E19 (1) both directions are.
			case BoardingTutorialPhase.OnSeatBlock:
				var behaviorRight = new PersonBehaviorType ();
				behaviorRight.Name = "SideStep";
				behaviorRight.Target = "Right";

				avaiableBehaviors.Add(behaviorRight);

				if (stepsToSeat == 1) {
					var behaviorLeft = new PersonBehaviorType ();
					behaviorLeft.Name = "SideStep";
					behaviorLeft.Target = "Left";
					avaiableBehaviors.Add(behaviorLeft);
				}
				break;

			// At F19 the player can step back left or sit down.
			case BoardingTutorialPhase.OnRightSeat:
				var behaviorLeft2 = new PersonBehaviorType ();
				behaviorLeft2.Name = "SideStep";
				behaviorLeft2.Target = "Left";
				avaiableBehaviors.Add(behaviorLeft2);

				var behaviorSit = new PersonBehaviorType ();
				behaviorSit.Name = "SitDown";
				avaiableBehaviors.Add(behaviorSit);
				break;

			case BoardingTutorialPhase.Seated:
				var behaviorStand = new PersonBehaviorType ();
				behaviorStand.Name = "StandUp";
				avaiableBehaviors.Add(behaviorStand);

				var behaviorBelt = new PersonBehaviorType ();
				behaviorBelt.Name = "FastenSeatBelt";
				avaiableBehaviors.Add(behaviorBelt);
				break;

			case BoardingTutorialPhase.End:
				// Finishes when the camera yaw is between 75 and 105 degrees; for example 90
				// completes and 110 does not.
				var cameraYRot = cameraParentTransform.rotation.eulerAngles.y;
				if (cameraYRot > 75f && cameraYRot < 105) {
					completed = true;
					StartCoroutine (FadeOutAndLoadMenu (true));
				}
				break;
			}
		}

		// While an action coroutine runs, nothing is offered, so a second action cannot start.
		if (!showGUI) {
			avaiableBehaviors.Clear();
			myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];
		}

		// With interaction off, the camera turns toward cameraPlaceHolder by disabledTime (on
		// desktop and mobile, or when forceHeadRotation is set), and no behaviors are offered.
		if (!interactionEnabled) {
			disabledTime += Time.deltaTime;

			if (myOutputDevice == MelmevelEnums.OutputDevice.DesktopMonitor || myOutputDevice == MelmevelEnums.OutputDevice.MobileDisplay || forceHeadRotation) {
				cameraParentTransform.rotation = Quaternion.Slerp (lastEnabledCameraRotation, cameraPlaceHolder.rotation, disabledTime);
			}
			avaiableBehaviors.Clear();
			myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];
		}

		else {
			// On other devices enabledTime stays at 1, so the camera goes straight to its target.
			// On desktop and mobile it grows by frame time, which gives a 1 s blend on the seat
			// block and 0.8 s in the aisle.
			if (myOutputDevice == MelmevelEnums.OutputDevice.DesktopMonitor || myOutputDevice == MelmevelEnums.OutputDevice.MobileDisplay) {
				enabledTime += Time.deltaTime;
			}
			else {
				enabledTime = 1f;
			}

			// On the seat block the right stick aims only the camera, within the seat limits; in
			// the aisle it turns the body and tilts the camera.
			bool onSeat = myAnimator.GetBool ("OnSeatBlock");

			if(onSeat) {
				switch (myOutputDevice) {
				case MelmevelEnums.OutputDevice.SonyHMD:
					break;
				case MelmevelEnums.OutputDevice.OculusRift:
					break;
				case MelmevelEnums.OutputDevice.DesktopMonitor:
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
						rotationX += CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime;

						// Wraps the yaw into the range -180 to 180 before clamping; for example
						// 190 becomes -170.
						if (rotationX > 180) {
							rotationX -= 360;
						}

						rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);

						rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;

						if (onSeat)
							rotationY = Mathf.Clamp (rotationY, minimumYSeat, maximumY);
						else
							rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
					}
					break;
				case MelmevelEnums.OutputDevice.MobileDisplay:
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
						rotationX += CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime;

						if (rotationX > 180) {
							rotationX -= 360;
						}

						rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);

						rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;

						if (onSeat)
							rotationY = Mathf.Clamp (rotationY, minimumYSeat, maximumY);
						else
							rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
					}
					break;
				default:
					break;
				}

				// rotationY is applied as negative pitch, so a larger rotationY tilts the view up.
				Quaternion newRotation = Quaternion.Euler (new Vector3 (-rotationY, rotationX, 0));
				cameraParentTransform.localRotation = Quaternion.Slerp (lastDisabledCameraRotation, newRotation, enabledTime);
			} else {
				// Off the seat block, this restores the physics that RotateAndPutLuggage turned
				// off.
				if (myRigidbody.isKinematic) {
					myRigidbody.isKinematic = false;
					myRigidbody.useGravity = true;
					myCollider.isTrigger = false;
				}
				var targetRotation = Quaternion.identity;
				switch (myOutputDevice) {
				case MelmevelEnums.OutputDevice.SonyHMD:
					// On headsets the stick only turns the body; rotationY is not changed in this
					// branch.
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0) {
						myTransform.Rotate (new Vector3 (0, CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0));
					}

					targetRotation = Quaternion.Euler(new Vector3 (-rotationY, 0, 0));

					break;
				case MelmevelEnums.OutputDevice.OculusRift:
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0) {
						myTransform.Rotate (new Vector3 (0, CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0));
					}

					targetRotation = Quaternion.Euler(new Vector3 (-rotationY, 0, 0));

					break;
				case MelmevelEnums.OutputDevice.DesktopMonitor:
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
						myTransform.Rotate (new Vector3 (0, CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0));

						rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;

						rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
					}

					targetRotation = Quaternion.Euler(new Vector3 (-rotationY, 0, 0));

					break;
				case MelmevelEnums.OutputDevice.MobileDisplay:
					if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
						myTransform.Rotate (new Vector3 (0, CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0));

						rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;

						rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
					}

					targetRotation = Quaternion.Euler(new Vector3 (-rotationY, 0, 0));

					break;
				default:
					break;
				}
				// Dividing by 0.8 finishes the blend after 0.8 s; Slerp clamps weights above 1.
				cameraParentTransform.localRotation = Quaternion.Slerp (lastDisabledCameraRotation, targetRotation, enabledTime/0.8f);

				if (CrossPlatformInputManager.GetAxis ("Vertical") > 0) {
					RaycastHit frontBackHit;
					// A 0.25 m ray cast from 1.25 m above the feet stops walking when something on
					// frontBackMovementLayerMask is right ahead.
					bool frontBackFound = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), myTransform.forward, out frontBackHit, 0.25f, frontBackMovementLayerMask);
					if (frontBackFound) {
						currentSpeed = 0f;
						locomotion.Do (0f, 0f);
					} else {
						// guiButtonPressed, set by ExecuteBehavior, skips walking in the frame an
						// action starts.
						if (!guiButtonPressed) {
							// Forward speed jumps to at least 0.7 and rises 0.5 per second to 1.4
							// with luggage, taking 1.4 s from rest. Without luggage it starts at
							// 0.9 and rises about 0.67 per second to 1.8, taking 1.35 s.
							if (hasLuggage) {
								currentSpeed = Mathf.Max (currentSpeed, 0.7f);
								currentSpeed += Time.deltaTime / 2f;
								currentSpeed = Mathf.Min (currentSpeed, 1.4f);
							} else {
								currentSpeed = Mathf.Max (currentSpeed, 0.9f);
								currentSpeed += Time.deltaTime / 1.5f;
								currentSpeed = Mathf.Min (currentSpeed, 1.8f);
							}
							locomotion.Do (currentSpeed, 0);
						}
					}
				} else if (CrossPlatformInputManager.GetAxis ("Vertical") < 0) {
					RaycastHit frontBackHit;
					bool frontBackFound = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), -myTransform.forward, out frontBackHit, 0.25f, frontBackMovementLayerMask);
					if (frontBackFound) {
						currentSpeed = 0f;
						locomotion.Do (0f, 0f);
					} else {
						if (!guiButtonPressed) {
							// Backward speed starts at -0.5 and falls about 0.33 per second to -1,
							// which it reaches after 1.5 s.
							currentSpeed = Mathf.Min (currentSpeed, -0.5f);
							currentSpeed -= Time.deltaTime / 3f;
							currentSpeed = Mathf.Max (currentSpeed, -1f);
							locomotion.Do (currentSpeed, 0);
						}
					}
				} else {
					// With no vertical input the player stops at once.
					currentSpeed = 0f;
					locomotion.Do (0f, 0f);
				}

				// Strafing moves the transform directly, by the axis value in metres per second. A
				// 0.5 m side ray blocks it unless the hit is a trigger outside the Person and Exit
				// layers.
				if (CrossPlatformInputManager.GetAxis ("Horizontal") > 0) {
					RaycastHit sideHit;
					bool sideFound = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), myTransform.right, out sideHit, 0.5f, sideMovementLayerMask);
					bool throughUsableTrigger = (sideFound && sideHit.collider.isTrigger && sideHit.transform.gameObject.layer != LayerMask.NameToLayer("Person") && sideHit.transform.gameObject.layer != LayerMask.NameToLayer("Exit"));

					if (!sideFound || throughUsableTrigger) {
						if (!guiButtonPressed) {
							myTransform.position += myTransform.right * Time.deltaTime * CrossPlatformInputManager.GetAxis ("Horizontal");
						}
					}
				} else if (CrossPlatformInputManager.GetAxis ("Horizontal") < 0) {
					RaycastHit sideHit;
					bool sideFound = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), -myTransform.right, out sideHit, 0.5f, sideMovementLayerMask);
					bool throughUsableTrigger = (sideFound && sideHit.collider.isTrigger && sideHit.transform.gameObject.layer != LayerMask.NameToLayer("Person") && sideHit.transform.gameObject.layer != LayerMask.NameToLayer("Exit"));

					if (!sideFound || throughUsableTrigger) {
						if (!guiButtonPressed) {
							myTransform.position += myTransform.right * Time.deltaTime * CrossPlatformInputManager.GetAxis ("Horizontal");
						}
					}
				}
			}

			// Rebuilt every frame, so slots from an earlier phase disappear.
			myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];

			if (avaiableBehaviors.Count > 0) {
				int i = 0;
				foreach (var behavior in avaiableBehaviors) {
					// Only names with a slot index reach the assignment after the switch.
					// EnterFLDoor and SideStep run straight from the stick and continue;
					// StepOnSeatBlock and unknown names continue without a slot.
					switch (behavior.Name) {
					case "EnterFLDoor":
						if (CrossPlatformInputManager.GetAxis ("Vertical") > 0.3f) {
							ExecuteBehavior(behavior);
						}
						continue;
					case "PutLuggage":
						i = 5;
                            break;
					case "StepOnSeatBlock":
						continue;
					case "FastenSeatBelt":
						i = 2;
						break;
					case "SideStep":
						// A right step fires on Horizontal above 0.4, or on a forward push above
						// 0.6 while the camera yaw is 45 to 170 degrees; a left step needs
						// Horizontal below -0.4, or the same push with yaw 190 to 315.
						var cameraYRot = cameraTransform.rotation.eulerAngles.y;
							if (behavior.Target.Contains ("Right")) {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") > 0.4f || (cameraYRot >= 45 && cameraYRot <= 170 && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behavior);
								}
							} else {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") < -0.4f || (cameraYRot >= 190 && cameraYRot <= 315 && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behavior);
								}
							}
						continue;
					case "SitDown":
						i = 1;
						break;
					case "StandUp":
						i = 1;
						break;
					default:
						continue;
					}
					// A later behavior with the same index overwrites the earlier one.
					myAvailableBehaviors[i] = behavior;
				}

				// Up, left or scroll up moves the selection to the nearest filled slot below it,
				// and the opposite inputs to the nearest one above; if there is none, the
				// selection stays.
				if (dpadEnabled) {
					int prevSelection = currentSelection;

					if (CrossPlatformInputManager.GetAxis ("HorizontalD") < 0 || CrossPlatformInputManager.GetAxis("VerticalD") > 0 || CrossPlatformInputManager.GetAxis("Mouse ScrollWheel") > 0) {
						int j = currentSelection - 1;
						while (j >= 0 && myAvailableBehaviors [j] == null) {
							j--;
						}
						if (j >= 0)
							currentSelection = j;
					} else if (CrossPlatformInputManager.GetAxis ("HorizontalD") > 0 || CrossPlatformInputManager.GetAxis("VerticalD") < 0 || CrossPlatformInputManager.GetAxis("Mouse ScrollWheel") < 0) {
						int j =  currentSelection + 1;
						while (j < myAvailableBehaviors.Length && myAvailableBehaviors [j] == null) {
							j++;
						}
						if (j < myAvailableBehaviors.Length)
							currentSelection = j;
					}

					if (prevSelection != currentSelection) {
						StartCoroutine(DisableDpad());
					}
				}

				// A selection on an empty slot snaps to the nearest filled slot, with ties going
				// up. With only slot 5 filled and currentSelection 0, indexDistPos is 5 and
				// indexDistNeg finds nothing and becomes -1000; 5 - 0 <= 0 + 1000, so the
				// selection becomes 5. With all slots empty the selection is kept.
				if (myAvailableBehaviors [currentSelection] == null) {
					int indexDistPos = currentSelection;
					while (myAvailableBehaviors [indexDistPos] == null && indexDistPos < MaxBehaviors-1) {
						indexDistPos++;
					}

					if (myAvailableBehaviors [indexDistPos] == null)
						indexDistPos = 1000;

					int indexDistNeg = currentSelection;
					while (myAvailableBehaviors [indexDistNeg] == null && indexDistNeg > 0) {
						indexDistNeg--;
					}

					if (myAvailableBehaviors [indexDistNeg] == null)
						indexDistNeg = -1000;

					if (indexDistNeg != -1000 || indexDistPos != 1000)
						if (indexDistPos - currentSelection <= currentSelection - indexDistNeg) {
							currentSelection = indexDistPos;
						} else {
							currentSelection = indexDistNeg;
						}
				}
			}

			// Any stick, d-pad or scroll input resets the idle timer; after adviceDuration (4 s)
			// with none, phaseTime is set to zero every frame.
			if (CrossPlatformInputManager.GetAxis ("HorizontalD") != 0 || CrossPlatformInputManager.GetAxis ("VerticalD") != 0 || CrossPlatformInputManager.GetAxis("Mouse ScrollWheel") != 0 ||
				CrossPlatformInputManager.GetAxis ("Horizontal") != 0 || CrossPlatformInputManager.GetAxis ("Vertical") != 0 || 
				CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
				idleTime = 0f;
			} else {
				idleTime += Time.deltaTime;
				if (idleTime > adviceDuration) {
					phaseTime = 0f;
				}
			}
		}

		AnimatorStateInfo info = myAnimator.GetCurrentAnimatorStateInfo (0);
		// Outside the walk states the camera eases toward cameraPlaceHolder, closing a 5 ×
		// deltaTime share of the gap each frame, about 8% at 60 fps.
		if (!info.IsName ("WalkRun") && !myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("WalkBack")) {
			cameraParentTransform.position = Vector3.Lerp (cameraParentTransform.position, cameraPlaceHolder.position, Time.deltaTime * 5);
		}

		DrawNewGUI ();
	}

	/// <summary>
	/// Locks d-pad selection for 0.3 s; the selection change in Update has already happened.
	/// </summary>
	IEnumerator DisableDpad() {
		dpadEnabled = false;
		yield return new WaitForSeconds (0.3f);
		dpadEnabled = true;
	}

	private Animator tutorialTextAnimator;

	/// <summary>
	/// Plays the title out and waits 0.8 s. It then reads currentPhase again, so the text matches
	/// the phase at that moment, and plays the title in.
	/// </summary>
	IEnumerator ChangeTutorialTextAnim() {
		tutorialTextAnimator.SetBool ("IsIn", false);
		yield return new WaitForSeconds (0.8f);
		tutorialTitle.text = tutorialTitleTexts [(int)currentPhase];
		tutorialTextAnimator.SetBool ("IsIn", true);
	}

	/// <summary>
	/// Shows the hint image for the current phase only while the GUI is visible and interaction is
	/// on, and starts the title animation once per phase change.
	/// </summary>
	void UpdateNewTutorial() {
		moveImage.enabled = showGUI && interactionEnabled && (currentPhase == BoardingTutorialPhase.Beginning || currentPhase == BoardingTutorialPhase.InTunnel);
		swipeImage.enabled = showGUI && interactionEnabled && (currentPhase == BoardingTutorialPhase.InFrontGalley || currentPhase == BoardingTutorialPhase.End);
		touchImage.enabled = showGUI && interactionEnabled && (currentPhase == BoardingTutorialPhase.OnAisleNearSeat || currentPhase == BoardingTutorialPhase.OnRightSeat || currentPhase == BoardingTutorialPhase.Seated);
		stepImage.enabled = showGUI && interactionEnabled && currentPhase == BoardingTutorialPhase.OnSeatBlock;
		if (phaseTextSetted != currentPhase) {
			phaseTextSetted = currentPhase;
			StartCoroutine (ChangeTutorialTextAnim());
		}
	}

	/// <summary>
	/// Turns the slot table into buttons, so button i shows slot i. It clears guiButtonPressed only
	/// when the GUI is shown and interaction is on; otherwise the flag keeps its value into the
	/// next frame.
	/// </summary>
	void DrawNewGUI() {
		UpdateNewTutorial ();

		if (interactionEnabled && showGUI) {

			guiButtonPressed = false;

			int size = 0;
			for (int i = 0; i < myAvailableBehaviors.Length; i++) {
				if (myAvailableBehaviors [i] != null) {
					size++;
				}
			}

			if (size > 0) {
				// Width fits size buttons of 150 with gaps of 25; for example 3 buttons give 150 ×
				// 3 + 2 × 25 = 500.
				panelWithBehaviorButtons.sizeDelta = new Vector2(150 * size + (size-1) * 25,150);
				for (int i = 0; i < myAvailableBehaviors.Length; i++) {
					if (myAvailableBehaviors [i] != null) {
						PersonBehaviorType currSelection = myAvailableBehaviors [i];
						string textToWrite = string.Empty;
						Sprite imageToWrite = null;
						switch (currSelection.Name) {
						case "PutLuggage":
							textToWrite += putLuggageMessage;
							imageToWrite = luggageTexture;
							break;
						case "StepOnSeatBlock":
							textToWrite += stepOnSeatBlockMessage;
							// Picks an arrow from the angles to AircraftFront and to the seat
							// placeholder. When the seat is at 90 degrees or more from the facing,
							// the button is skipped and keeps its earlier state.
							float playerHostessAngle = Vector3.Angle(myTransform.forward,GameObject.Find("AircraftFront").transform.position - myTransform.position);
							float playerSeatAngle = Vector3.Angle(myTransform.forward,GameObject.Find("SeatPlaceholderOnAisle").transform.position - myTransform.position);
							if (currSelection.Target != null && currSelection.Target.Contains("Right")) {
								if (playerSeatAngle < 90) {
									if (playerHostessAngle > 45 && playerHostessAngle < 135) {
										imageToWrite = moveRightTexture;
									} else if (playerHostessAngle < 90) {
										imageToWrite = moveRightTexture;
									} else {
										imageToWrite = moveLeftTexture;
									}
								}
								else
									continue;
							} else {
								if (playerSeatAngle < 90) {
									if (playerHostessAngle > 45 && playerHostessAngle < 135) {
										imageToWrite = moveLeftTexture;
									} else if (playerHostessAngle < 90) {
										imageToWrite = moveLeftTexture;
									} else {
										imageToWrite = moveRightTexture;
									}
								}
								else
									continue;
							}
							break;
						case "FastenSeatBelt":
							textToWrite += fastenMessage;
							imageToWrite = fastenSeatBeltsTexture;
							break;
						case "SideStep":
						        textToWrite += sideStepMessage;

                                if (currSelection.Target != null && currSelection.Target.Contains("Right")) {
                                    imageToWrite = moveRightTexture;
                                }
                                else {
                                    imageToWrite = moveLeftTexture;
                                }
                                
                                break;
						case "SitDown":
							textToWrite += sitDownMessage;
							imageToWrite = sitDownTexture;
							break;
						case "StandUp":
							textToWrite += standUpMessage;
							imageToWrite = standUpTexture;
							break;
						default:
							continue;

						}

						// Activates the button for this slot and fills in its text and sprite; the
						// button objects need child objects named Text and Image.
						behaviorButtons[i].SetActive(true);
						behaviorButtons [i].transform.Find("Text").GetComponent<Text>().text = textToWrite;
						behaviorButtons [i].transform.Find ("Image").GetComponent<Image> ().sprite = imageToWrite;

					} else {
						behaviorButtons[i].SetActive (false);
					}
				}
			} else {
				// With no filled slots the panel is collapsed to zero width; the buttons keep
				// their active state.
				panelWithBehaviorButtons.sizeDelta = new Vector2(0,150);
			}
		}

		else {
			panelWithBehaviorButtons.sizeDelta = new Vector2(0,150);
		}
	}

	/// <summary>
	/// The UI calls this with a slot index, so each button's index must match its position in
	/// behaviorButtons. The UI selection is cleared before the action starts.
	/// </summary>
	public void BehaviorButtonClicked(int indexOfButton) {
		if (myAvailableBehaviors [indexOfButton] != null) {
			EventSystem.current.SetSelectedGameObject (null);
			ExecuteBehavior (myAvailableBehaviors [indexOfButton]);
		}
	}

	/// <summary>
	/// Logs the action with its target, or an empty string, and sets guiButtonPressed so walking is
	/// skipped for the rest of the frame. The names checked below differ, so at most one coroutine
	/// starts.
	/// </summary>
	void ExecuteBehavior(PersonBehaviorType behavior) {
		guiButtonPressed = true;

		if (behavior.Target != null && !behavior.Target.Equals (string.Empty)) {
			EvacGameLogger.loggerInstance.AddLogEvent (new EvacGameActionLogEvent (DateTime.Now, myTransform.position, behavior.Name, behavior.Target));
		} else {
			EvacGameLogger.loggerInstance.AddLogEvent (new EvacGameActionLogEvent (DateTime.Now, myTransform.position, behavior.Name, string.Empty));
		}

		if (behavior.Name.Equals ("PutLuggage")) {
			StartCoroutine (RotateAndPutLuggage ());
		}

		if (behavior.Name.Equals ("SideStep")) {
			StartCoroutine (SideStep (behavior.Target));
		}

		if (behavior.Name.Equals ("SitDown")) {
			StartCoroutine (SitDown ());
		}

		if (behavior.Name.Equals ("StandUp")) {
			StartCoroutine (StandUp ());
		}

		if (behavior.Name.Equals ("FastenSeatBelt")) {
			StartCoroutine (FastenSeatBelt ());
		}
	}

	/// <summary>
	/// Hides the GUI and freezes the move stick. It then polls every 0.1 s until the animator has
	/// entered SitDownOnSeatBlock and then left it with no transition running, and only then marks
	/// the player seated.
	/// </summary>
	IEnumerator SitDown() {
		showGUI = false;

		myAnimator.SetBool ("Seated", true);
		moveStickEnabler.forceDisable = true;
		moveStickAreaEnabler.forceDisable = true;
		while (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("SitDownOnSeatBlock")) {
			yield return new WaitForSeconds (0.1f);
		}

		while (myAnimator.IsInTransition (0) || myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("SitDownOnSeatBlock")) {
			yield return new WaitForSeconds (0.1f);
		}

		isSeated = true;

		phaseTime = 0f;
		prevPhase = currentPhase;
		currentPhase = BoardingTutorialPhase.Seated;

		showGUI = true;
	}

	/// <summary>
	/// Works like SitDown: it frees the move stick and goes back to OnRightSeat once
	/// StandUpOnSeatBlock has played.
	/// </summary>
	IEnumerator StandUp() {
		showGUI = false;

		myAnimator.SetBool ("Seated", false);
		moveStickEnabler.forceDisable = false;
		moveStickAreaEnabler.forceDisable = false;
		while (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("StandUpOnSeatBlock")) {
			yield return new WaitForSeconds (0.1f);
		}

		while (myAnimator.IsInTransition (0) || myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("StandUpOnSeatBlock")) {
			yield return new WaitForSeconds (0.1f);
		}

		isSeated = false;

		phaseTime = 0f;
		prevPhase = currentPhase;
		currentPhase = BoardingTutorialPhase.OnRightSeat;

		showGUI = true;
	}

	/// <summary>
	/// Waits for the FastenSeatBelt animation, then stores TutorialPlayed = 1 and saves the
	/// preferences before moving to End, so the flag is kept even if the player leaves before
	/// looking at the window.
	/// </summary>
	IEnumerator FastenSeatBelt() {
		showGUI = false;

		myAnimator.SetTrigger ("FastenSeatBelt");
		while (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("FastenSeatBelt")) {
			yield return new WaitForSeconds (0.1f);
		}

		while (myAnimator.IsInTransition (0) || myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("FastenSeatBelt")) {
			yield return new WaitForSeconds (0.1f);
		}

		PlayerPrefs.SetInt ("TutorialPlayed", 1);
		PlayerPrefs.Save ();

		phaseTime = 0f;
		prevPhase = currentPhase;
		currentPhase = BoardingTutorialPhase.End;

		showGUI = true;
	}

	/// <summary>
	/// Waits for the step animation (0.5 s plus polling), then slides to the next seat anchor over
	/// 0.75 s with SmoothStep easing. A right step from D19 (stepsToSeat 2) goes to E19 and leaves
	/// 1; from E19 it goes to F19 and leaves 0, which sets OnRightSeat. A left step from F19 goes
	/// to E19, and from E19 to D19, counting back up.
	/// </summary>
	IEnumerator SideStep(string side) {
		showGUI = false;

		myAnimator.SetTrigger ("SideStep" + side);
		yield return new WaitForSeconds (0.5f);
		while (myAnimator.IsInTransition (0) || myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("SideStep" + side)) {
			yield return new WaitForSeconds (0.1f);
		}

		float time = 0f;
		Vector3 startPos = myTransform.position;
		Quaternion startRot = myTransform.rotation;

		if (side.Equals ("Right")) {
			Vector3 stopPos;
			Quaternion stopRot;

			if (stepsToSeat == 2) {
				stopPos = GameObject.Find ("E19").transform.position;
				stopRot = GameObject.Find ("E19").transform.rotation;
			} else {
				stopPos = GameObject.Find ("F19").transform.position;
				stopRot = GameObject.Find ("F19").transform.rotation;
			}
			while (time < 0.75f) {
				float alpha = Mathf.SmoothStep (0.0f, 1.0f, time / 0.75f);
				myTransform.position = Vector3.Lerp (startPos, stopPos, alpha);
				myTransform.rotation = Quaternion.Lerp (startRot, stopRot, alpha);

				time += Time.deltaTime;
				yield return null;
			}

			stepsToSeat--;
		} else {
			Vector3 stopPos;
			Quaternion stopRot;

			if (stepsToSeat == 0) {
				stopPos = GameObject.Find ("E19").transform.position;
				stopRot = GameObject.Find ("E19").transform.rotation;
			} else {
				stopPos = GameObject.Find ("D19").transform.position;
				stopRot = GameObject.Find ("D19").transform.rotation;
			}
			while (time < 0.75f) {
				float alpha = Mathf.SmoothStep (0.0f, 1.0f, time / 0.75f);
				myTransform.position = Vector3.Lerp (startPos, stopPos, alpha);
				myTransform.rotation = Quaternion.Lerp (startRot, stopRot, alpha);

				time += Time.deltaTime;
				yield return null;
			}

			stepsToSeat++;
		}

		if (stepsToSeat == 0) {
			phaseTime = 0f;
			prevPhase = currentPhase;
			currentPhase = BoardingTutorialPhase.OnRightSeat;
		} else {
			phaseTime = 0f;
			// Stepping within the seat block keeps prevPhase unchanged.
			if (currentPhase != BoardingTutorialPhase.OnSeatBlock) {
				prevPhase = currentPhase;
				currentPhase = BoardingTutorialPhase.OnSeatBlock;
			}
		}

		showGUI = true;
	}

	/// <summary>
	/// Takes over movement. It slides along z to the luggage placeholder over 1.5 s and plays
	/// TakeLuggage, then stows the bag and makes the body kinematic with a trigger collider. Last
	/// it slides to D19 over 1.8 s, enters OnSeatBlock and re-enables interaction.
	/// </summary>
	IEnumerator RotateAndPutLuggage() {
		DisableInteraction (false);

		float time = 0f;
		Vector3 startPos = myTransform.position;

		// Only z changes, so the player stays on the same aisle line.
		Vector3 stopPos = new Vector3 (myTransform.position.x, myTransform.position.y, luggagePlaceholderOnAisle.position.z);

		Quaternion startRot = myTransform.rotation;
		Quaternion stopRot = luggagePlaceholderOnAisle.rotation;

		while (time < 1.5f) {
			float alpha = Mathf.SmoothStep (0.0f, 1.0f, time/1.5f);
			myTransform.position = Vector3.Lerp (startPos, stopPos, alpha);
			myTransform.rotation = Quaternion.Slerp (startRot, stopRot, alpha);

			time += Time.deltaTime;

			yield return null;
		}

		myAnimator.SetFloat ("Direction", 0f);
		myAnimator.SetTrigger ("TakeLuggage");

		yield return new WaitForSeconds (0.5f);

		while (myAnimator.IsInTransition (0)) {
			yield return new WaitForSeconds (0.1f);
		}

		while (myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("TakeLuggage")) {
			AnimatorStateInfo info = myAnimator.GetCurrentAnimatorStateInfo (0);
			// The bag moves to the shelf halfway through the animation.
			if(info.normalizedTime > 0.5f) {
				luggageOnHand.SetActive (false);
				luggageOnShelf.SetActive (true);
			}
			yield return new WaitForSeconds (0.1f);
		}

		// Repeated after the loop in case the animation was never seen past its midpoint.
		luggageOnHand.SetActive (false);
		luggageOnShelf.SetActive (true);

		hasLuggage = false;

		// Turns off physics so the scripted moves onto the seat block are not blocked; the aisle
		// branch of Update turns it back on when OnSeatBlock is false.
		myRigidbody.isKinematic = true;
		myRigidbody.useGravity = false;
		myCollider.isTrigger = true;

		yield return new WaitForSeconds (0.1f);

		myAnimator.SetBool ("OnSeatBlock", true);
		myAnimator.SetTrigger("OnSeatBlockNoStep");

		time = 0f;
		startPos = myTransform.position;
		stopPos = GameObject.Find ("D19").transform.position;
		startRot = myTransform.rotation;
		stopRot = GameObject.Find ("D19").transform.rotation;

		while (time < 1.8f) {
			float alpha = Mathf.SmoothStep (0.0f, 1.0f, time / 1.8f);
			myTransform.position = Vector3.Lerp (startPos, stopPos, alpha);
			myTransform.rotation = Quaternion.Lerp (startRot, stopRot, alpha);

			time += Time.deltaTime;
			yield return null;
		}

		phaseTime = 0f;
		prevPhase = currentPhase;
		currentPhase = BoardingTutorialPhase.OnSeatBlock;

		EnableInteraction ();
	}
}
