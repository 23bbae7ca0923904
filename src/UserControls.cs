using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The first-person controls of the user's avatar that the tutorial and the levels share: the
/// avatar's parts, look speeds, walking, the on-screen sticks and the pause menu.
/// </summary>
public abstract class UserControls : MonoBehaviour {

	// Look speeds in degrees a second at the menu's default sensitivity, and the look limits.
	public float rXSensitivity = 90f;
	public float rYSensitivity = 60f;
	public float minimumX = -120f;
	public float maximumX = 120f;
	public float minimumYSeat = -60f;
	public float minimumYAisle = -60f;
	public float maximumY = 60f;

	public LayerMask frontBackMovementLayerMask;
	public LayerMask sideMovementLayerMask;

	public Sprite luggageTexture;
	public Sprite moveRightTexture;
	public Sprite moveLeftTexture;
	public Sprite fastenSeatBeltsTexture;
	public Sprite sitDownTexture;
	public Sprite standUpTexture;
	public Sprite bendDownTexture;
	public Sprite riseTexture;
	public Sprite exitTexture;
	public Sprite jumpTexture;
	public Sprite unfastenSeatBeltsTexture;
	public Sprite braceTexture;
	public Sprite noLuggageTexture;
	public Sprite seatOnRaftTexture;
	public Sprite lifeVestTexture;
	public Sprite oxygenMaskTexture;

	public StickEnabler moveStickEnabler;
	public StickEnabler moveStickAreaEnabler;
	public PausePanel myPausePanel;
	public Button myPauseButton;

	public float currentSpeed;

	protected bool interactionEnabled;
	protected bool forceHeadRotation;
	protected bool guiButtonPressed;
	protected float disabledTime;
	protected Quaternion lastEnabledCameraRotation;
	protected float rotationX;
	protected float rotationY;

	protected Transform myTransform;
	protected Transform cameraParentTransform;
	protected Transform cameraTransform;
	protected Transform cameraPlaceHolder;
	protected Animator myAnimator;
	protected Rigidbody myRigidbody;
	protected Collider myCollider;
	protected Locomotion locomotion;
	protected MelmevelEnums.OutputDevice myOutputDevice;
	/// <summary>The level's user passenger; the tutorial's avatar has none.</summary>
	protected UserPassenger userPassenger;

	/// <summary>
	/// Finds the avatar's parts, applies the menu's look settings and gives the user control.
	/// </summary>
	protected virtual void Start () {
		myTransform = transform;
		cameraParentTransform = myTransform.Find ("CameraParent");
		cameraTransform = cameraParentTransform.Find ("Camera");
		cameraPlaceHolder = myTransform.Find ("CameraPlaceHolder");
		myAnimator = GetComponent<Animator> ();
		myRigidbody = GetComponent<Rigidbody> ();
		myCollider = GetComponent<Collider> ();
		locomotion = new Locomotion (myAnimator);
		userPassenger = GetComponent<UserPassenger> ();

		// This is the mobile game: it always shows on the device's own display.
		myOutputDevice = MelmevelEnums.OutputDevice.MobileDisplay;

		// The menu's sensitivity runs from 0 to 100; 50, its default, keeps the inspector speeds.
		float sensitivity = PlayerPrefs.GetInt ("IntSensitivity", 50) / 50f;
		rXSensitivity *= sensitivity;
		rYSensitivity *= sensitivity;
		if (PlayerPrefs.GetString ("InvertHorizontalAxis").Equals ("Yes"))
			rXSensitivity = -rXSensitivity;
		if (PlayerPrefs.GetString ("InvertVerticalAxis").Equals ("Yes"))
			rYSensitivity = -rYSensitivity;

		EnableInteraction ();
	}

	/// <summary>
	/// Gives the user control again, with the pause button.
	/// </summary>
	public virtual void EnableInteraction () {
		interactionEnabled = true;
		myPauseButton.gameObject.SetActive (true);
		forceHeadRotation = false;
		rotationX = 0;
		rotationY = 0;
	}

	/// <summary>
	/// Takes control from the user for a scripted sequence: the avatar stops, the pause button
	/// hides, and the camera blends from where it looks now. forceHeadRotation makes the camera
	/// follow the head even on displays that would not.
	/// </summary>
	public void DisableInteraction (bool forceHeadRotation) {
		interactionEnabled = false;
		disabledTime = 0f;
		lastEnabledCameraRotation = cameraParentTransform.rotation;
		this.forceHeadRotation = forceHeadRotation;
		myPauseButton.gameObject.SetActive (false);
		currentSpeed = 0f;
		locomotion.Do (0f, 0f);
	}

	/// <summary>
	/// Turns the look to this yaw, in degrees from straight ahead.
	/// </summary>
	public void ForceHeadRotationToValue (float yaw) {
		rotationX = yaw;
	}

	/// <summary>
	/// Leaves the level for the menu; the pause menu's menu button leads here.
	/// </summary>
	public abstract void ReturnToMenu ();
}
