/*
 * Runs the first-person controls for the user's passenger in the evacuation scene. Start places
 * the UI canvas for the chosen output device, picks Italian or English button labels, hides the
 * avatar's head and finds the nine behavior buttons. Each Update toggles pause on Escape, then,
 * while interaction is enabled, drives camera look and either seated handling or aisle walking
 * with raycast blocking. It then refills a nine-slot array from userPassenger.avaiableBehaviors
 * and moves the highlighted slot; DrawNewGUI turns that array into visible buttons. A click or a
 * qualifying stick push goes through ExecuteBehavior, which logs the action and hands it to the
 * passenger, and ReturnToMenu fades out, saves the log and loads the menu scene.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using System.Collections;
using UnityEngine.UI;
using Schemas;

public class EvacGameUserControlsNew : UserControls
{
	public static int stereoShift = 35;
	public bool showGUI;
	public bool mustShowInflate;
	/// <summary>
	/// Number of behavior slots; it sizes both myAvailableBehaviors and behaviorButtons, and
	/// Update's slot switch only uses indices 0 to 8.
	/// </summary>
	private const int MaxBehaviors = 9;

	/// <summary>
	/// Highlighted slot index into myAvailableBehaviors, always kept within 0..MaxBehaviors-1; the
	/// d-pad or scroll wheel moves it, and Update snaps it to the nearest filled slot.
	/// </summary>
	private int currentSelection;
	/// <summary>
	/// Rebuilt every frame: each behavior kind has a fixed slot index, and a null slot means no
	/// button is shown in that position.
	/// </summary>
	private PersonBehaviorType[] myAvailableBehaviors;

	/// <summary>
	/// Cleared for 0.3 s by DisableDpad after each selection change, so a held d-pad or scroll
	/// steps one slot per 0.3 s rather than one per frame.
	/// </summary>
	private bool dpadEnabled;

	/// <summary>
	/// Slerp factor for blending the camera back after EnableInteraction resets it to 0; it only
	/// grows with time on SonyHMD and MobileDisplay, and is forced to 1 (instant) on other devices.
	/// </summary>
	private float enabledTime;
	private Quaternion lastDisabledTransformRotation;
	/// <summary>
	/// Starting camera rotation for the post-enable blend, captured in EnableInteraction.
	/// </summary>
	private Quaternion lastDisabledCameraRotation;

	//buttons
	private string exitFLDoorMessage;
	/// <summary>
	/// Localized button labels, all filled once in Start and read by DrawNewGUI.
	/// </summary>
	private string jumpAndSlideMessage;
	private string openDoorMessage;
	private string reachAndExitDoorLeftMessage;
	private string reachAndExitDoorRightMessage;
	private string unfastenMessage;
	private string fastenMessage;
	private string sideStepMessage;
	private string standUpMessage;
	private string sitDownMessage;
	private string braceMessage;
	private string unbraceMessage;
	private string dropLuggageMessage;
	private string takeLuggageMessage;
	private string stepOnAisleMessage;
	private string takeLifeVestMessage;
	private string takeOxygenMaskMessage;
	private string inflateLifeVestMessage;
	private string seatOnRaftMessage;
	private string bendDownText;
	private string riseText;
	private string warnLuggagerText;

	/// <summary>
	/// Container of the behavior buttons; DrawNewGUI sets its width from the number of visible
	/// buttons, and width 0 collapses it.
	/// </summary>
	private RectTransform panelWithBehaviorButtons;
	/// <summary>
	/// behaviorButtons[i] is the scene object "BehaviorButton" + (i + 1), so button i always
	/// displays slot i of myAvailableBehaviors.
	/// </summary>
	private GameObject[] behaviorButtons;

	/// <summary>
	/// Zeroing rotationX/rotationY and enabledTime makes the camera blend from the captured
	/// rotation toward a forward-facing look rather than jump to it.
	/// </summary>
	public override void EnableInteraction()
	{		
		interactionEnabled = true;
		myPauseButton.gameObject.SetActive (true);
		forceHeadRotation = false;
		enabledTime = 0;
		lastDisabledTransformRotation = myTransform.rotation;
		lastDisabledCameraRotation = cameraParentTransform.localRotation;
		rotationX = 0;
		rotationY = 0;
	}
	/// <summary>
	/// Requires scene objects named "Canvas", "BehaviorPanel", "PanelWithBehaviorButtons" and
	/// "BehaviorButton1".."BehaviorButton9"; any missing one throws here.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		this.currentSelection = 0;
		this.dpadEnabled = true;
		// Scaling the head bone to zero collapses the head mesh, keeping it out of the
		// first-person view.
		myTransform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head").localScale = new Vector3(0, 0, 0);
		myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];
		showGUI = false;
		mustShowInflate = false;
		RectTransform myCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
		RectTransform myPanel = GameObject.Find("BehaviorPanel").GetComponent<RectTransform>();
		// Sets canvas distance and panel bottom offset per device; MobileDisplay has no case and
		// keeps the values set in the scene.
		switch (myOutputDevice) {
		case MelmevelEnums.OutputDevice.DesktopMonitor:
			myCanvas.localPosition = new Vector3(0, 0, 1.1F);
			myPanel.offsetMin = new Vector2(myPanel.offsetMin.x, -50);
			break;
		case MelmevelEnums.OutputDevice.OculusRift:
			myCanvas.localPosition = new Vector3(0, 0, 0.75F);
			myPanel.offsetMin = new Vector2(myPanel.offsetMin.x, -120);
			break;
		case MelmevelEnums.OutputDevice.SonyHMD:
			myCanvas.localPosition = new Vector3(0, 0, 1.6F);
			myPanel.offsetMin = new Vector2(myPanel.offsetMin.x, -20);
			break;
		}
		// Starting at 1 means any slerp driven by enabledTime begins already complete.
		enabledTime = 1;
		// Any stored value other than exactly "Italiano", including an unset key, selects the
		// English labels.
		if (PlayerPrefs.GetString("Language").Equals ("Italiano"))
		{
			exitFLDoorMessage = "ESCI";
			jumpAndSlideMessage = "SALTA";
			openDoorMessage = "APRI";
			reachAndExitDoorLeftMessage = "ESCI SX";
			reachAndExitDoorRightMessage = "ESCI DX";
			unfastenMessage = "SLACCIA";
			fastenMessage = "ALLACCIA";
			sideStepMessage = "PASSO";
			standUpMessage = "ALZATI";
			sitDownMessage = "SIEDITI";
			braceMessage = "ABBASSATI";
			unbraceMessage = "RIALZATI";
			dropLuggageMessage = "LASCIA";
			takeLuggageMessage = "PRENDI";
			stepOnAisleMessage = "PASSO";
			takeLifeVestMessage = "PRENDI";
			takeOxygenMaskMessage = "PRENDI";
			inflateLifeVestMessage = "GONFIA";
			seatOnRaftMessage = "SIEDITI";
			bendDownText = "ABBASSATI";
			riseText = "RIALZATI";
			warnLuggagerText = "AVVERTI";
		}
		else
		{
			exitFLDoorMessage = "EXIT";
			jumpAndSlideMessage = "JUMP";
			openDoorMessage = "OPEN";
			reachAndExitDoorLeftMessage = "EXIT LEFT";
			reachAndExitDoorRightMessage = "EXIT RIGHT";
			unfastenMessage = "RELEASE";
			fastenMessage = "FASTEN";
			sideStepMessage = "STEP";
			standUpMessage = "STAND";
			sitDownMessage = "SIT";
			braceMessage = "BRACE";
			unbraceMessage = "RISE";
			dropLuggageMessage = "DROP";
			takeLuggageMessage = "TAKE";
			stepOnAisleMessage = "STEP";
			takeLifeVestMessage = "TAKE";
			takeOxygenMaskMessage = "TAKE";
			inflateLifeVestMessage = "INFLATE";
			seatOnRaftMessage = "SIT";
			bendDownText = "BEND";
			riseText = "RISE";
			warnLuggagerText = "WARN";
		}
		panelWithBehaviorButtons = myPanel.Find ("PanelWithBehaviorButtons").GetComponent<RectTransform> ();
		// Zero width hides the buttons until DrawNewGUI has something to show.
		panelWithBehaviorButtons.sizeDelta = new Vector2 (0, 150);
		behaviorButtons = new GameObject[MaxBehaviors];
		for(int i =0; i < MaxBehaviors; i++)
		{
			// GameObject.Find only returns active objects, so the buttons must be active in the
			// scene when Start runs; they are deactivated right after being found.
			behaviorButtons[i] = GameObject.Find ("BehaviorButton" + (i + 1));
			behaviorButtons[i].SetActive (false);
		}
		// Hides and locks the mouse cursor to the game view for mouse-look play.
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked; 
	}

	public override void ReturnToMenu()
	{
		// Passes false, so the log is saved as not completed.
		StartCoroutine(FadeOutAndLoadMenu(false));      
	}

	/// <summary>
	/// Sequence: interaction off, 1.5 s fade starts, log saved after 0.5 s, then after another 1.0
	/// s (matching the fade length) the generator object is removed and the menu scene loads.
	/// </summary>
	IEnumerator FadeOutAndLoadMenu(bool completed)
	{
		DisableInteraction(false);
		FadeInOut.instance.FadeOut(1.5f);
		yield return new WaitForSeconds(0.5F);
		EvacGameLogger.loggerInstance.SaveLog(completed);
		yield return new WaitForSeconds(1.0F);
		PassengerPersonalizationManager.globalEnableHurt = false;
		// At most one generator object is destroyed, checked in the order ElevgenUI,
		// ElevgenRandom, ElevgenEditorScenario.
		ElevgenUI e1 = (ElevgenUI)FindObjectOfType(typeof(ElevgenUI));
		ElevgenRandom e2 = (ElevgenRandom)FindObjectOfType(typeof(ElevgenRandom));
		ElevgenEditorScenario e3 = (ElevgenEditorScenario)FindObjectOfType(typeof(ElevgenEditorScenario));
		if (e1)
		{	
			Destroy(e1.gameObject);
		}
		else if(e2)
		{
			Destroy(e2.gameObject);
		}
		else if (e3)
		{
			Destroy(e3.gameObject);
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene("EG_Menu_Mobile");
	}
	
	private void Update ()
	{
		// Escape toggles pause whether or not interaction is enabled.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (myPausePanel.paused) {
				myPausePanel.ResumeGame ();
			} else {
				myPausePanel.PauseGame ();
			}
		}
		// A seat with row 0 counts as not seated, so that case takes the aisle-walking branch.
		bool isOnSeat = userPassenger.currentSeat != null && userPassenger.currentSeat.row != 0;
		// With interaction off, the camera may drift toward the placeholder, and the slot array is
		// emptied so no buttons are offered.
		if (!interactionEnabled) {
			disabledTime += Time.deltaTime;
			if (myOutputDevice == MelmevelEnums.OutputDevice.SonyHMD || myOutputDevice == MelmevelEnums.OutputDevice.MobileDisplay || forceHeadRotation) {
				// Blend completes in 0.8 s: e.g. disabledTime 0.4 gives t = 0.5, halfway;
				// Quaternion.Slerp clamps t above 1.
				cameraParentTransform.rotation = Quaternion.Slerp (lastEnabledCameraRotation, cameraPlaceHolder.rotation, disabledTime / 0.8f);
			}
			myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];
			// A seated body is made kinematic and its collider a trigger so physics no longer
			// moves it; passive mode is left alone.
			if (isOnSeat && !myRigidbody.isKinematic && !userPassenger.passiveMode) {
				myRigidbody.isKinematic = true;
				myRigidbody.useGravity = false;
				myCollider.isTrigger = true;
			}
		} else {
			// Blend length on SonyHMD/MobileDisplay: 1 s when seated (t = enabledTime) and 0.8 s
			// in the aisle (t = enabledTime / 0.8).
			if (myOutputDevice == MelmevelEnums.OutputDevice.SonyHMD || myOutputDevice == MelmevelEnums.OutputDevice.MobileDisplay) {
				enabledTime += Time.deltaTime;
			} else {
				enabledTime = 1;
			}
			if (isOnSeat) {
				if (!myRigidbody.isKinematic && !userPassenger.passiveMode) {
					myRigidbody.isKinematic = true;
					myRigidbody.useGravity = false;
					myCollider.isTrigger = true;
				}
				// The movement stick is force-disabled while seated or during either wing-door
				// behavior; the next check re-enables it once none of these holds.
				if (userPassenger.isSeated || userPassenger.mainBehavior.behaviorName == "ReachAndExitDoorOnWings" || userPassenger.mainBehavior.behaviorName == "ReachAndForceOpenDoorOnWings") {
					if (!moveStickEnabler.forceDisable) {
						moveStickEnabler.forceDisable = true;
						moveStickAreaEnabler.forceDisable = true;
					}
				}
				if (!userPassenger.isSeated && userPassenger.mainBehavior.behaviorName != "ReachAndExitDoorOnWings" && userPassenger.mainBehavior.behaviorName != "ReachAndForceOpenDoorOnWings" && moveStickEnabler.forceDisable){
					moveStickEnabler.forceDisable = false;
					moveStickAreaEnabler.forceDisable = false;
				}
				// Seated look: SonyHMD and OculusRift accumulate no stick look here, only
				// DesktopMonitor and MobileDisplay do.
				switch (myOutputDevice) {
					case MelmevelEnums.OutputDevice.SonyHMD:
					
						break;
					case MelmevelEnums.OutputDevice.OculusRift:
						
						break;
					case MelmevelEnums.OutputDevice.DesktopMonitor :
						if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
							rotationX += CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime;
							// Wraps yaw before clamping: e.g. 190 becomes -170, then is clamped to
							// minimumX..maximumX.
							if (rotationX > 180) {
								rotationX -= 360;
							}
							rotationX = Mathf.Clamp (rotationX, minimumX, maximumX);
	         
							rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;
							// Seated pitch uses minimumYSeat as its lower bound; aisle pitch below
							// uses minimumYAisle.
							rotationY = Mathf.Clamp (rotationY, minimumYSeat, maximumY);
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
							rotationY = Mathf.Clamp (rotationY, minimumYSeat, maximumY);
						}
						break;
				}
				// Seated look rotates only the camera parent; the body stays as the seat placed
				// it.
				Quaternion currentRotation = Quaternion.Euler (new Vector3 (-rotationY, rotationX, 0));
				cameraParentTransform.localRotation = Quaternion.Slerp (lastDisabledCameraRotation, currentRotation, enabledTime);

			} else {
				// Back in the aisle the body becomes a normal physics body again.
				if (myRigidbody.isKinematic) {
					myRigidbody.isKinematic = false;
					myRigidbody.useGravity = true;
					myCollider.isTrigger = false;
				}
				// Friction is 0.2/0.2 once an exit has been chosen, otherwise 0.1 static and 0
				// dynamic.
				if (userPassenger.chosenExit != string.Empty) {
					myCollider.material.staticFriction = 0.2f;
					myCollider.material.dynamicFriction = 0.2f;
				} else {
					myCollider.material.staticFriction = 0.1f;
					myCollider.material.dynamicFriction = 0f;
				}
				if(moveStickEnabler.forceDisable){
					moveStickEnabler.forceDisable = false;
					moveStickAreaEnabler.forceDisable = false;
				}
				Quaternion currentRotation = Quaternion.identity;
				// In the aisle, yaw turns the whole body while pitch (rotationY) applies only to
				// the camera; on the HMD devices rotationY is not changed here.
				switch (myOutputDevice) {
					case MelmevelEnums.OutputDevice.SonyHMD:
						if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0) {
							myTransform.Rotate (0, Input.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0);
						}
						currentRotation = Quaternion.Euler (new Vector3 (-rotationY, 0, 0));
						break;
					case MelmevelEnums.OutputDevice.OculusRift:
						if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0) {
							myTransform.Rotate (0, Input.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime, 0);
						}
						currentRotation = Quaternion.Euler (new Vector3 (-rotationY, 0, 0));
						break;
					case MelmevelEnums.OutputDevice.DesktopMonitor:
						if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
							myTransform.Rotate (0, (CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime), 0);
							rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;
							rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
						}
						currentRotation = Quaternion.Euler (new Vector3 (-rotationY, 0, 0));
						break;
					case MelmevelEnums.OutputDevice.MobileDisplay:
						if (CrossPlatformInputManager.GetAxis ("HorizontalR") != 0 || CrossPlatformInputManager.GetAxis ("VerticalR") != 0) {
							myTransform.Rotate (0, (CrossPlatformInputManager.GetAxis ("HorizontalR") * rXSensitivity * Time.deltaTime), 0);
							rotationY += CrossPlatformInputManager.GetAxis ("VerticalR") * rYSensitivity * Time.deltaTime;
							rotationY = Mathf.Clamp (rotationY, minimumYAisle, maximumY);
						}
						currentRotation = Quaternion.Euler (new Vector3 (-rotationY, 0, 0));
						break;
				}
				// Same blend as when seated but spread over 0.8 s of enabledTime.
				cameraParentTransform.localRotation = Quaternion.Slerp (lastDisabledCameraRotation, currentRotation, enabledTime / 0.8f);
				RaycastHit hit;
				// Forward: a ray from 1.25 m above the body's origin checks 0.25 m ahead (0.55 m
				// when bent down); a hit stops the walk immediately.
				if (CrossPlatformInputManager.GetAxis ("Vertical") > 0) {
					float raycastDistance = 0.25f;
					if (userPassenger.isBentDown) {
						raycastDistance = 0.55f;
					}

					if (Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), myTransform.forward, out hit, raycastDistance, frontBackMovementLayerMask)) {
						currentSpeed = 0;
						locomotion.Do (0, 0);
						// In the SimulationManagerForMG scenario, a blocking person is told the
						// user's list of unusable exits.
						if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
							Person p = hit.collider.GetComponent<Person> ();
							if (p) {
								p.ListenUnusableExits (userPassenger.unusableExits);
							}
						}
					} else if (!guiButtonPressed) {
						// Speed ramps from a floor to a cap; upright with no luggage: starts at
						// 0.9, gains 1/1.5 per second, reaching cap 2 after 1.65 s, or cap 4 after
						// 4.65 s once an exit is chosen.
						if (userPassenger.hasLuggage) {
							// With luggage: 0.3 to 0.6 at 0.2 per second, i.e. 1.5 s of ramp.
							currentSpeed = Mathf.Max (currentSpeed, 0.3f);
							currentSpeed += Time.deltaTime / 5;
							currentSpeed = Mathf.Min (currentSpeed, 0.6f);
						} else {
							if (userPassenger.isBentDown) {
								// Bent down: 0.7 to 1.4 at 0.5 per second, 1.4 s of ramp.
								currentSpeed = Mathf.Max (currentSpeed, 0.7f);
								currentSpeed += Time.deltaTime / 2;
								currentSpeed = Mathf.Min (currentSpeed, 1.4f);
							} else {
								currentSpeed = Mathf.Max (currentSpeed, 0.9f);
								currentSpeed += Time.deltaTime / 1.5f;
								if (userPassenger.chosenExit == string.Empty) {
									currentSpeed = Mathf.Min (currentSpeed, 2);
								} else {
									currentSpeed = Mathf.Min (currentSpeed, 4);
								}
							}
						}
						// guiButtonPressed, set by ExecuteBehavior, suppresses this stick-driven
						// walk until DrawNewGUI clears it.
						locomotion.Do (currentSpeed, 0);
					}
				} else if (CrossPlatformInputManager.GetAxis ("Vertical") < 0) {
					// Backward uses the same ray height and distances, aimed behind the body.
					float raycastDistance = 0.25f;
					if (userPassenger.isBentDown) {
						raycastDistance = 0.55f;
					}
					if (Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), -myTransform.forward, out hit, raycastDistance, frontBackMovementLayerMask)) {
						currentSpeed = 0;
						locomotion.Do (0, 0);
						if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
							Person p = hit.collider.GetComponent<Person> ();
							if (p) {
								p.ListenUnusableExits (userPassenger.unusableExits);
							}
						}
					} else if (!guiButtonPressed) {
						// Speeds are negative here: Min/Max mirror the forward ramp, e.g. upright
						// no luggage goes -0.5 to -1 at 1/3 per second, 1.5 s.
						if (userPassenger.hasLuggage) {
							currentSpeed = Mathf.Min (currentSpeed, -0.25f);
							currentSpeed -= Time.deltaTime / 5;
							currentSpeed = Mathf.Max (currentSpeed, -0.5f);
						} else {
							if (userPassenger.isBentDown) {
								currentSpeed = Mathf.Min (currentSpeed, -0.35f);
								currentSpeed -= Time.deltaTime / 3;
								currentSpeed = Mathf.Max (currentSpeed, -0.7f);
							} else {
								currentSpeed = Mathf.Min (currentSpeed, -0.5f);
								currentSpeed -= Time.deltaTime / 3;
								currentSpeed = Mathf.Max (currentSpeed, -1);
							}
						}
						locomotion.Do (currentSpeed, 0);

					}
				} else {
					// No vertical input resets speed so the next press restarts from the ramp
					// floor.
					currentSpeed = 0;
					locomotion.Do (0, 0);
				}
				// Strafing: a 0.5 m side ray blocks movement unless it hits nothing or a trigger
				// not on the Person or Exit layers; movement is a direct position change at axis
				// value metres per second, with no ramp.
				if (CrossPlatformInputManager.GetAxis ("Horizontal") > 0) {
					bool hitResult = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), myTransform.right, out hit, 0.5f, sideMovementLayerMask);
					if (!hitResult || (hit.collider.isTrigger && hit.transform.gameObject.layer != LayerMask.NameToLayer ("Person") && hit.transform.gameObject.layer != LayerMask.NameToLayer ("Exit"))) {
						if (!guiButtonPressed) {
							myTransform.position = myTransform.position + (myTransform.right * Time.deltaTime * CrossPlatformInputManager.GetAxis ("Horizontal"));
						}
					}
					// The hit person is told about unusable exits even when the hit did not block
					// movement.
					if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
						if (hitResult) {
							Person p = hit.collider.GetComponent<Person> ();
							if (p) {
								p.ListenUnusableExits (userPassenger.unusableExits);
							}
						}
					}
				} else if (CrossPlatformInputManager.GetAxis ("Horizontal") < 0) {
					// Same rule to the left; the negative axis value makes the shared right-vector
					// move go left.
					bool hitResult = Physics.Raycast (myTransform.position + new Vector3 (0, 1.25f, 0), -myTransform.right, out hit, 0.5f, sideMovementLayerMask);
					if (!hitResult || (hit.collider.isTrigger && hit.transform.gameObject.layer != LayerMask.NameToLayer ("Person") && hit.transform.gameObject.layer != LayerMask.NameToLayer ("Exit"))) {
						if (!guiButtonPressed) {
							myTransform.position = myTransform.position + (myTransform.right * Time.deltaTime * CrossPlatformInputManager.GetAxis ("Horizontal"));
						}
					}
					if (SimulationManager.simulationManagerInstance is SimulationManagerForMG) {
						if (hitResult) {
							Person p = hit.collider.GetComponent<Person> ();
							if (p) {
								p.ListenUnusableExits (userPassenger.unusableExits);
							}
						}
					}
				}
			}

			// Slot map: 0 left wing door, 1 stand/sit, 2 seat belt, 3 brace or right wing door, 4
			// raft seat, 5 luggage/warn, 6 door/jump, 7 vest/mask/inflate, 8 bend/rise; a later
			// behavior in the same slot overwrites an earlier one.
			myAvailableBehaviors = new PersonBehaviorType[MaxBehaviors];
			if (userPassenger.avaiableBehaviors.Count > 0) {
				int i = 0;
				bool btnPressed = false;
				foreach (PersonBehaviorType behav in userPassenger.avaiableBehaviors) {
					// continue leaves a behavior without a button; the ExitFLDoor, SideStep and
					// StepOnAisle cases instead run immediately on a stick push and set
					// btnPressed.
					switch (behav.Name) {
						case "BendDown":
							// BendDown gets no button in the SMForA320UnplannedDitchingEG6bis
							// scenario.
							if (!(SimulationManager.simulationManagerInstance is SMForA320UnplannedDitchingEG6bis)) {
								i = 8;
							} else {
								continue;
							}
							break;
						case "Rise":
							i = 8;
							break;
						case "ExitFLDoorOnRaft":
							// These door exits never get a button: a forward push above 0.3 clears
							// bend-down and runs them at once.
							if (CrossPlatformInputManager.GetAxis ("Vertical") > 0.3f) {
								myAnimator.SetBool ("BentDown", false);
								userPassenger.isBentDown = false;
								ExecuteBehavior (behav);
								btnPressed = true;
							} else {
								continue;
							}
							break;
						case "ExitFLDoorOnWings":
							if (CrossPlatformInputManager.GetAxis ("Vertical") > 0.3f) {
								myAnimator.SetBool ("BentDown", false);
								userPassenger.isBentDown = false;
								ExecuteBehavior (behav);
								btnPressed = true;
							} else {
								continue;
							}
							break;
						case "ExitOverwingDoor":
							continue;
						case "JumpAndSlide":
							i = 6;
							break;
						case "JumpDown":
							i = 6;
							break;
						case "Lean":
							continue;
						case "OpenFloorLevelDoor":
							i = 6;
							break;
						case "OpenOverwingDoor":
							continue;
						case "ReachAndForceOpenDoorOnWings":
							// Targets starting with "Left" use slot 0, all others slot 3.
							if (behav.Target.StartsWith ("Left")) {
								i = 0;
							} else {
								i = 3;
							}
							break;
						case "ReachAndExitDoorOnWings":
							if (behav.Target.StartsWith ("Left")) {
								i = 0;
							} else {
								i = 3;
							}
							break;
						case "UnfastenSeatBelt":
							i = 2;
							break;
						case "FastenSeatBelt":
							i = 2;
							break;
						case "SideStep":
							// Uses the camera's world yaw (0..360 degrees); a right target fires
							// on stick right above 0.4, or on forward above 0.6 while yaw is
							// 45..170, e.g. yaw 90 with forward 0.8 fires.
							Quaternion horizontalRotation = cameraTransform.rotation;
							float vertAngle = horizontalRotation.eulerAngles.y;
							if (behav.Target.Contains ("Right")) {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") > 0.4f || ((vertAngle >= 45 && vertAngle <= 170) && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behav);
									btnPressed = true;
								} else {
									continue;
								}
							} else {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") < -0.4f || ((vertAngle >= 190 && vertAngle <= 315) && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behav);
									btnPressed = true;
								} else {
									continue;
								}
							}
							break;
						case "StandUp":
							// StandUp is only offered after impact.
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact) {
								i = 1;
							} else {
								continue;
							}
							break;
						case "SitDown":
							i = 1;
							break;
						case "Brace":
							// Brace is hidden after impact, while taxiing and during takeoff.
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact || SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.Taxi || SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.Takeoff) {
								continue;
							}
							i = 3;
							break;
						case "Unbrace":
							i = 3;
							break;
						case "DropLuggage":
							i = 5;
							break;
						case "StepOnAisle":
							horizontalRotation = cameraTransform.rotation;
							vertAngle = horizontalRotation.eulerAngles.y;
							// Step direction follows the seat side: left or centre-near-right
							// seats step right, others step left, with the same yaw windows as
							// SideStep.
							if (userPassenger.IsOnLeftSeat () || userPassenger.IsOnCentralSeatCloserToRight ()) {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") > 0.4f || ((vertAngle >= 45 && vertAngle <= 170) && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behav);
									btnPressed = true;
								} else {
									continue;
								}
							} else {
								if (CrossPlatformInputManager.GetAxis ("Horizontal") < -0.4f || ((vertAngle >= 190 && vertAngle <= 315) && CrossPlatformInputManager.GetAxis ("Vertical") > 0.6f)) {
									ExecuteBehavior (behav);
									btnPressed = true;
								} else {
									continue;
								}
							}
							break;
						case "StepOnSeatBlock":
							continue;
						case "TakeLuggage":
							i = 5;
							break;
						case "SeatOnRaft":
							i = 4;
							break;
						case "TakeAndWearLifeVest":
							// Life vest is offered only after impact; the oxygen mask in the next
							// case only before it, both in slot 7.
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact) {
								i = 7;
							} else {
								continue;
							}
							break;
						case "TakeAndWearOxygenMask":
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () != FlightPhaseType.PostImpact) {
								i = 7;
							} else {
								continue;
							}
							break;
						case "InflateLifeVest":
							// In this scenario, Inflate is shown only if some behavior besides
							// Lean, BendDown, StepOnSeatBlock and Push is also available, or
							// mustShowInflate is set: e.g. [InflateLifeVest, BendDown] counts 1
							// and stays hidden.
							if (SimulationManager.simulationManagerInstance is SMForA320UnplannedDitchingEG6bis) {
								int count = userPassenger.avaiableBehaviors.Count;
								foreach (PersonBehaviorType pbb in userPassenger.avaiableBehaviors) {
									if (pbb.Name.Equals ("Lean") || pbb.Name.Equals ("BendDown") || 
										pbb.Name.Equals ("StepOnSeatBlock") || pbb.Name.Equals ("Push")) {
										count--;
									}
								}
								if(count>1 || mustShowInflate){
									i = 7;
								}else{
									continue;
								}
							} else {
								i = 7;
							}
							break;
						case "WarnLuggager":
							i = 5;
							break;
						default:
							continue;
					}
					// After an immediate execution the loop stops, so that behavior and any later
					// ones get no slot this frame.
					if (btnPressed) {
						break;
					}
					// Every case that reaches here has just set i, so the stored slot always
					// belongs to the current behavior.
					myAvailableBehaviors [i] = behav;
				}

				// Left, up or scroll-up moves to the nearest filled slot below; right, down or
				// scroll-down to the nearest filled slot above; with none in that direction the
				// selection stays.
				if (dpadEnabled) {
					int oldSelection = currentSelection;
					int j;
					if (CrossPlatformInputManager.GetAxis ("HorizontalD") < 0 || CrossPlatformInputManager.GetAxis ("VerticalD") > 0 || CrossPlatformInputManager.GetAxis ("Mouse ScrollWheel") > 0) {
						for (j = currentSelection - 1; j >= 0 && myAvailableBehaviors [j] == null; j--) {
						}
						if (j >= 0) {
							currentSelection = j;
						}
					} else if (CrossPlatformInputManager.GetAxis ("HorizontalD") > 0 || CrossPlatformInputManager.GetAxis ("VerticalD") < 0 || CrossPlatformInputManager.GetAxis ("Mouse ScrollWheel") < 0) {
						for (j = currentSelection + 1; j < myAvailableBehaviors.Length && myAvailableBehaviors [j] == null; j++) {

						}
						if (j < myAvailableBehaviors.Length) {
							currentSelection = j;
						}
					}
					if (oldSelection != currentSelection) {
						StartCoroutine (DisableDpad ());
					}
				}
				// Snaps an empty selection to the nearest filled slot, ties going right: current 4
				// with slots 2 and 6 filled gives 6 - 4 <= 4 - 2, so 6.
				if (myAvailableBehaviors [currentSelection] == null) {
					int right = currentSelection;
					int left = currentSelection;
					// The scan stops at MaxBehaviors - 1 so right stays a valid index even when
					// nothing to the right is filled.
					while (myAvailableBehaviors [right] == null && right < MaxBehaviors - 1) {
						right++;
					}
					if (myAvailableBehaviors [right] == null) {
						// Sentinel distances make an empty side lose the comparison; with both
						// sides empty the selection is left unchanged.
						right = 1000;
					}
					while (myAvailableBehaviors [left] == null && left > 0) {
						left--;
					}
					if (myAvailableBehaviors [left] == null) {
						left = -1000;
					}
					if (left != -1000 || right != 1000) {
						if ((right - currentSelection) <= (currentSelection - left)) {
							currentSelection = right;
						} else {
							currentSelection = left;
						}
					}
				}
			}
		}
		// Outside the WalkRun animation state the camera parent is pinned to the placeholder each
		// frame.
		if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("WalkRun")) {		
			cameraParentTransform.position = cameraPlaceHolder.position;
		}
		// Runs every frame; with interaction off it only collapses the panel.
		DrawNewGUI ();
		// Recentres VR head tracking while the ResetTracking button is held on the Oculus Rift.
		if (myOutputDevice == MelmevelEnums.OutputDevice.OculusRift && CrossPlatformInputManager.GetButton("ResetTracking"))
		{
			UnityEngine.VR.InputTracking.Recenter();
		}
	}

	/// <summary>
	/// Coroutine that blocks d-pad selection for 0.3 s; every selection change in Update starts a
	/// new one.
	/// </summary>
	private IEnumerator DisableDpad()
	{
		dpadEnabled = false;
		yield return new WaitForSeconds (0.3f);
		dpadEnabled = true;
	}

	/// <summary>
	/// Draws only while the scenario is unfinished, interaction is enabled and showGUI is set; it
	/// also clears guiButtonPressed, re-allowing stick movement in Update.
	/// </summary>
	private void DrawNewGUI()
	{
		if (!userPassenger.scenarioCompleted && interactionEnabled && showGUI) 
		{
			guiButtonPressed = false;
			int visibleCount = 0;
			for (int i = 0; i < myAvailableBehaviors.Length; i++) {
				if (myAvailableBehaviors [i] != null) {
					visibleCount++;
				}
			}
			if (visibleCount > 0) {
				// Each button is 150 wide with 25 between: e.g. 3 buttons give 150*3 + 2*25 = 500.
				panelWithBehaviorButtons.sizeDelta = new Vector2(150 * visibleCount + (visibleCount - 1) * 25, 150);
				for (int j = 0; j < myAvailableBehaviors.Length; j++) {
					if (myAvailableBehaviors [j] != null) {
						PersonBehaviorType behav = myAvailableBehaviors [j];
						string text = string.Empty;
						Sprite imageForSprite = null;
						switch (behav.Name) {
                            case "BendDown":
							text += bendDownText;
							imageForSprite = bendDownTexture;
							break;
						case "Rise":
							text += riseText;
							imageForSprite = riseTexture;
							break;
						case "ExitFLDoorOnRaft":
							text += exitFLDoorMessage;
							imageForSprite = exitTexture;
							break;
						case "ExitFLDoorOnWings":
							text += exitFLDoorMessage;
							imageForSprite = exitTexture;
							break;
						case "JumpAndSlide":
							text += jumpAndSlideMessage;
							imageForSprite = jumpTexture;
							break;
						case "JumpDown":
							text += jumpAndSlideMessage;
							imageForSprite = jumpTexture;
							break;
						case "Lean":
							continue;
						case "OpenFloorLevelDoor":
							text += openDoorMessage;
							imageForSprite = exitTexture;
							break;
						case "OpenOverwingDoor":
							continue;
						case "ReachAndForceOpenDoorOnWings":
							if (behav.Target.StartsWith ("Left")) {
								text += reachAndExitDoorLeftMessage;
							} else {
								text += reachAndExitDoorRightMessage;
							}
							imageForSprite = exitTexture;
							break;
						case "ReachAndExitDoorOnWings":
							if (behav.Target.StartsWith ("Left")) {
								text += reachAndExitDoorLeftMessage;
							} else {
								text += reachAndExitDoorRightMessage;
							}
							imageForSprite = exitTexture;
							break;
						case "UnfastenSeatBelt":
							text += unfastenMessage;
							imageForSprite = unfastenSeatBeltsTexture;
							break;
						case "FastenSeatBelt":
							text += fastenMessage;
							imageForSprite = fastenSeatBeltsTexture;
							break;
						case "SideStep":
							text += sideStepMessage;
							if (behav.Target != null && behav.Target.Contains ("Right")) {
								imageForSprite = moveRightTexture;
							} else {
								imageForSprite = moveLeftTexture;
							}
							break;
						case "StandUp":
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact) {
								text += standUpMessage;
								imageForSprite = standUpTexture;
							} else {
								continue;
							}
							break;
						case "SitDown":
							text += sitDownMessage;
							imageForSprite = sitDownTexture;
							break;
						case "Brace":
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact) {
								continue;
							}
							text += braceMessage;
							imageForSprite = braceTexture;
							break;
						case "Unbrace":
							text += unbraceMessage;
							imageForSprite = sitDownTexture;
							break;
						case "DropLuggage":
							text += dropLuggageMessage;
							imageForSprite = noLuggageTexture;
							break;
						case "StepOnAisle":
							text += stepOnAisleMessage;
							if (userPassenger.IsOnLeftSeat () || userPassenger.IsOnCentralSeatCloserToRight ()) {
								imageForSprite = moveRightTexture;
							} else {
								imageForSprite = moveLeftTexture;
							}
							break;
						case "StepOnSeatBlock":
							continue;
						case "TakeLuggage":
							text += takeLuggageMessage;
							imageForSprite = luggageTexture;
							break;
						case "SeatOnRaft":
							text += seatOnRaftMessage;
							imageForSprite = seatOnRaftTexture;
							break;
						case "TakeAndWearLifeVest":
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () == FlightPhaseType.PostImpact) {
								text += takeLifeVestMessage;
								imageForSprite = lifeVestTexture;
							} else {
								continue;
							}
							break;
						case "TakeAndWearOxygenMask":
							if (SimulationManager.simulationManagerInstance.GetCurrentFlightPhase () != FlightPhaseType.PostImpact) {
								text += takeOxygenMaskMessage;
								imageForSprite = oxygenMaskTexture;
							} else {
								continue;
							}
							break;
						case "InflateLifeVest":
							text += inflateLifeVestMessage;
							imageForSprite = lifeVestTexture;
							break;
						case "WarnLuggager":
							text += warnLuggagerText;
							imageForSprite = noLuggageTexture;
							break;
						default:
							continue;
						}
						// Button j mirrors slot j, so the text and sprite set here belong to the
						// behavior BehaviorButtonClicked(j) will run.
						behaviorButtons [j].SetActive (true);
						behaviorButtons [j].transform.Find ("Text").GetComponent<Text> ().text = text;
						behaviorButtons [j].transform.Find ("Image").GetComponent<Image> ().sprite = imageForSprite;
					} else {
						behaviorButtons [j].SetActive (false);
					}
				}
			} else {
				panelWithBehaviorButtons.sizeDelta = new Vector2 (0, 150);
			}
		} else {
			// Only the panel width is collapsed here; the buttons' active state is left as it was.
			panelWithBehaviorButtons.sizeDelta = new Vector2(0, 150);
		}
	}

	/// <summary>
	/// indexOfButton is a slot index (0..8); a null slot is ignored.
	/// </summary>
	public void BehaviorButtonClicked(int indexOfButton)
	{
		if (myAvailableBehaviors [indexOfButton] != null) {
			// Door and jump behaviors first clear the bent-down pose in both the animator and the
			// passenger.
			if (myAvailableBehaviors [indexOfButton].Name == "JumpAndSlide" || myAvailableBehaviors [indexOfButton].Name == "JumpDown" || myAvailableBehaviors [indexOfButton].Name == "OpenFloorLevelDoor"
					|| myAvailableBehaviors [indexOfButton].Name == "ReachAndForceOpenDoorOnWings" || myAvailableBehaviors [indexOfButton].Name == "StepOnSeatBlock" || myAvailableBehaviors[indexOfButton].Name == "ReachAndExitDoorOnWings") {
				myAnimator.SetBool ("BentDown", false);
				userPassenger.isBentDown = false;
			}
			if (myAvailableBehaviors [indexOfButton].Name == "ReachAndForceOpenDoorOnWings" || myAvailableBehaviors[indexOfButton].Name == "ReachAndExitDoorOnWings") {
				// When no seat is assigned, the body is moved to the "AislePlace" child of the
				// object named by the target before the wing-door behavior starts.
				if (userPassenger.currentSeat == null) {
					myTransform.position = GameObject.Find (myAvailableBehaviors [indexOfButton].Target).GetComponent<Transform> ().Find ("AislePlace").position;
				}
			}
			// Clears the EventSystem selection so no button stays selected after the click.
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
			ExecuteBehavior (myAvailableBehaviors [indexOfButton]);
		}
	}

	/// <summary>
	/// Name may be changed on the instance passed in, which is the same object held in
	/// myAvailableBehaviors and enumerated from userPassenger.avaiableBehaviors.
	/// </summary>
	private void ExecuteBehavior(PersonBehaviorType behavior)
	{
		guiButtonPressed = true;
		if (behavior.Name.Equals("SeatOnRaft"))
		{
			Slide currentSlide = GameObject.Find(behavior.Target).GetComponent<Slide>();
			// If the nearest free raft seat lies more than 2 units of floor distance from the
			// first free seat, the behavior becomes "TrySeatingOnRaft".
			if(Utils.FloorDistance(currentSlide.GetCloserFreeSeat(myTransform.position).transform.position, currentSlide.GetFirstFreeSeat(true).transform.position) > 2){
				behavior.Name = "TrySeatingOnRaft";
			}
		}
		// Taking a life vest off water becomes "TryTakingLifeVest".
		if (behavior.Name.Equals("TakeAndWearLifeVest") && !SimulationManager.simulationManagerInstance.evacuationIsOnWater)
		{
			behavior.Name = "TryTakingLifeVest";
		}
		// A null or empty target is logged as an empty string, with the current time and position.
		if (behavior.Target != null && !behavior.Target.Equals (string.Empty)) {
			EvacGameLogger.loggerInstance.AddLogEvent (new EvacGameActionLogEvent (System.DateTime.Now, myTransform.position, behavior.Name, behavior.Target));
		} else {
			EvacGameLogger.loggerInstance.AddLogEvent (new EvacGameActionLogEvent (System.DateTime.Now, myTransform.position, behavior.Name, string.Empty));
		}
		// The passenger receives the behavior after logging, under its possibly renamed Name.
		userPassenger.SetUserSelectedBehavior (behavior);
	}

	/// <summary>
	/// True only while animator layer 0 is mid-transition from either front-facing aisle step back
	/// to Idle.
	/// </summary>
	private bool IsSeatBlockToAisleTransition()
	{
		return (myAnimator.IsInTransition (0) &&
		(myAnimator.GetAnimatorTransitionInfo (0).IsName ("StepOnLeftAisleFrontFacing -> Idle") || myAnimator.GetAnimatorTransitionInfo (0).IsName ("StepOnRightAisleFrontFacing -> Idle"))); 
	}

	/// <summary>
	/// True only while layer 0 is mid-transition from either overwing exit back to Idle.
	/// </summary>
	private bool IsSeatBlockToOverwingExitTransition()
	{
		return (myAnimator.IsInTransition (0) &&
			(myAnimator.GetAnimatorTransitionInfo (0).IsName ("OverwingExitLeft -> Idle") || myAnimator.GetAnimatorTransitionInfo (0).IsName ("OverwingExitRight -> Idle"))); 
	}

	/// <summary>
	/// True only while layer 0 is mid-transition from Idle into any of the four seat-block steps.
	/// </summary>
	private bool IsAisleToSeatBlockTransition()
	{
		return (myAnimator.IsInTransition (0) &&
		(myAnimator.GetAnimatorTransitionInfo (0).IsName ("Idle -> StepOnLeftSeatBlockFrontFacing") || myAnimator.GetAnimatorTransitionInfo (0).IsName ("Idle -> StepOnRightSeatBlockFrontFacing") || myAnimator.GetAnimatorTransitionInfo (0).IsName ("Idle -> StepOnLeftSeatBlockBackFacing") || myAnimator.GetAnimatorTransitionInfo (0).IsName ("Idle -> StepOnRightSeatBlockBackFacing")));
	}
}
