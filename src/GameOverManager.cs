/*
 * Runs the end of an evacuation run. Another component calls GameOver with a cause, and GameOver
 * stops the simulation clock, disables user interaction and stores the safety tip and sprite for
 * that cause. It then starts a coroutine for that cause, which plays sounds, camera shake,
 * animations and a blood overlay before fading the screen out. Each of these coroutines ends by
 * starting ShowMessage, which saves the log, fades in the message panel and then shows the retry
 * and exit buttons. Update binds the UI panels on its first frame and redraws them every frame
 * from the shared faders and the visualizeMessage flag. Start must run before GameOver, because it
 * fills the per-cause tables and finds the user object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;


public class GameOverManager : MonoBehaviour 
{

	/// <summary>
	/// Each value is cast to int and used as an index into safetyTips, fatalErrorDescriptions and
	/// fatalSprites. Those arrays are sized by the number of names, so values must stay contiguous
	/// from 0. A value numbered at or above the name count would throw when indexed.
	/// </summary>
	public enum FatalErrorCause 

	{

		NoOxygenMask = 0,
		NoSeatBelt = 1,
		NoBrace = 2,
		EarlyInflateLiveVest = 3,

		DrownOnSeats = 4, 
		BurstOnSeats = 5,

		DrownOnAisle = 6,
		InsideSmoke = 7,
		LongInsideSmoke = 8,
		BurstOnAisle = 9,
		FallFromBrokenCabin = 10,
		WaterDoor = 11,
		FireDoor = 12,
		DebrisDoor = 13,
		NoLifeVest = 14,
		FallFromWings = 15,
		HurtInUnsafeArea = 16,

		WastedTimeOnWing = 17,
		WastedTimeOnRaft = 18,

		KeepLuggage = 19,
		/// <summary>
		/// This is the only cause whose sequence calls ShowMessage with true, which is the flag
		/// passed to the logger.
		/// </summary>
		Success = 20

	}

	/// <summary>
	/// Set in Awake. If several instances exist, the last one to wake is the one other components
	/// reach.
	/// </summary>
	public static GameOverManager gameOverManagerInstance;
	/// <summary>
	/// Created in Start with spatialBlend 0. Every clip below plays through it at full volume
	/// wherever the camera is.
	/// </summary>
	AudioSource audioSource;
	/// <summary>
	/// Clips are loaded by path in Start. "as AudioClip" leaves a field null if the asset is
	/// missing or has another type.
	/// </summary>
	AudioClip turbulence;
	AudioClip bodyHit;
	AudioClip bump;
	AudioClip splash;
	AudioClip heartBeats;
	AudioClip drown;
	AudioClip explosion;
	AudioClip suffocation;
	AudioClip painScream;

	/// <summary>
	/// Found by the name "MaleUser" in Start. Its Animator and controls components are read from
	/// it.
	/// </summary>
	GameObject userGO;
	Animator userAnimator;
	EvacGameUserControlsNew userControls;
	/// <summary>
	/// Fetched only in GameOver, not in Start. The sequence coroutines dereference it, so they work
	/// only when started through GameOver.
	/// </summary>
	UserPassenger userPassenger;

	/// <summary>
	/// Set by GameOver. DrawNewGUI copies it into the panel text every frame while visualizeMessage
	/// is true.
	/// </summary>
	string actualString;
	/// <summary>
	/// Becomes true in ShowMessage and false at the end of CloseSimulationAndLoadScene. While it is
	/// false, DrawNewGUI forces the panel, text and image fully transparent.
	/// </summary>
	bool visualizeMessage;

	/// <summary>
	/// One slot per enum name, which is 21 slots. Start fills every slot, and GameOver and
	/// GetFatalErrorMessage index the arrays with the cast cause.
	/// </summary>
	string[] safetyTips = new string[System.Enum.GetNames (typeof(FatalErrorCause)).Length];
	string[] fatalErrorDescriptions = new string[System.Enum.GetNames (typeof(FatalErrorCause)).Length];

	/// <summary>
	/// Set from outside this class. WaterDoor, FireDoor and DebrisDoor dereference it, so it must
	/// be assigned before GameOver receives one of those causes.
	/// </summary>
	public Door openedDoor;

	/// <summary>
	/// Drives the alpha of the message panel. ShowMessage resets it and fades it up, and
	/// CloseSimulationAndLoadScene resets it and fades it down.
	/// </summary>
	Utility.Fader showMessageFader			= new Utility.Fader (0f, Utility.Fader.Directions.up, 1f);
	/// <summary>
	/// Drives the blood overlay. DrawNewGUI draws the overlay only while GetValue is above zero.
	/// </summary>
	Utility.Fader goreFader					= new Utility.Fader (0f, Utility.Fader.Directions.up, 0.2f);


	/// <summary>
	/// Left null by Start. While it is null, Update does the UI lookups, so the panels are bound on
	/// the first frame.
	/// </summary>
	GameObject myGOMCanvas;
	Image bloodPanel;
	Image textPanel;
	Text gameOverText;
	Image gameOverImage;

	/// <summary>
	/// Only set here, so the fearful branches below always run. The other branches keep the same
	/// timing with milder shake and no gore or extra sounds.
	/// </summary>
	bool fearful = true;

	GameObject luggageOnShelf;

	Sprite[] fatalSprites = new Sprite[System.Enum.GetNames (typeof(FatalErrorCause)).Length];
	Sprite actualSprite;

	/// <summary>
	/// Hidden when the UI is bound, shown one second into ShowMessage, and hidden again halfway
	/// through the scene close.
	/// </summary>
	GameObject retryOrExitButtons;

	/// <summary>
	/// Sets the static instance in Awake, before any Start runs, so other components can reach it
	/// during their own Start.
	/// </summary>
	void Awake () 
	{

		gameOverManagerInstance 	= this;

	}

	/// <summary>
	/// Fills the per-cause tables, loads the sprites and clips, and finds the user object. It
	/// throws if no object named "MaleUser" exists, because GetComponent is then called on null.
	/// </summary>
	void Start () 
	{
			
		safetyTips [(int)FatalErrorCause.NoSeatBelt]							= "In case of aircraft instability or turbulence,\nfasten your seat belts";
		safetyTips [(int)FatalErrorCause.NoBrace]								= "During an emergency landing, assume the\nbrace position with your seat belts fastened";
		safetyTips [(int)FatalErrorCause.EarlyInflateLiveVest]					= "Do not inflate the life vest\ninside the aircraft";
		safetyTips [(int)FatalErrorCause.WaterDoor]								= "When the door is under the water level,\ndo not open it";
		safetyTips [(int)FatalErrorCause.NoLifeVest]							= "Inflate the life vest\nas soon as you exit the aircraft";
		safetyTips [(int)FatalErrorCause.KeepLuggage]							= "Leave your luggage\non the aircraft";

		safetyTips [(int)FatalErrorCause.DrownOnAisle]							= "Quickly reach the closest usable exit\nFollow floor lights";
		safetyTips [(int)FatalErrorCause.DrownOnSeats]							= "Do not waste time on seat\nQuickly reach the closest usable exit";

		safetyTips [(int)FatalErrorCause.InsideSmoke]							= "Bend over and protect\nnose and mouth from smoke";
		safetyTips [(int)FatalErrorCause.LongInsideSmoke]						= "You are not going towards the closest exit\nChange direction";

		safetyTips [(int)FatalErrorCause.BurstOnAisle]							= "Quickly reach the closest usable exit\nFollow floor lights";
		safetyTips [(int)FatalErrorCause.FallFromWings]							= "Leave the wings\nusing the wing slides";

		safetyTips [(int)FatalErrorCause.BurstOnSeats]							= "Do not waste time on seat\nQuickly reach the closest usable exit";

		safetyTips [(int)FatalErrorCause.HurtInUnsafeArea]						= "Quickly reach a safe place\nfar from the aircraft";

		safetyTips [(int)FatalErrorCause.NoOxygenMask]							= "When the oxygen mask drops down,\nwear it immediately";

		safetyTips [(int)FatalErrorCause.FireDoor]								= "When there is fire behind a door,\ndo not open it";
		safetyTips [(int)FatalErrorCause.DebrisDoor]							= "When there is debris behind a door,\ndo not open it";

		safetyTips [(int)FatalErrorCause.FallFromBrokenCabin]					= "Stay away\nfrom the wreckage";

		safetyTips [(int)FatalErrorCause.WastedTimeOnRaft]						= "Sit down on the raft";

		safetyTips [(int)FatalErrorCause.WastedTimeOnWing]						= "Reach a safe place\nfar from the exit";

		safetyTips [(int)FatalErrorCause.Success]								= "Evacuation successfully completed";



		fatalErrorDescriptions [(int)FatalErrorCause.NoSeatBelt]				= "Seat belts not fastened";
		fatalErrorDescriptions [(int)FatalErrorCause.NoBrace]					= "Did not brace";
		fatalErrorDescriptions [(int)FatalErrorCause.EarlyInflateLiveVest]		= "Life vest inflated inside aircraft";
		fatalErrorDescriptions [(int)FatalErrorCause.WaterDoor]					= "Opened door under water";
		fatalErrorDescriptions [(int)FatalErrorCause.NoLifeVest]				= "Life vest not inflated";
		fatalErrorDescriptions [(int)FatalErrorCause.KeepLuggage]				= "Delayed by keeping luggage";

		fatalErrorDescriptions [(int)FatalErrorCause.DrownOnAisle]				= "Drowned (aisle)";
		fatalErrorDescriptions [(int)FatalErrorCause.DrownOnSeats]				= "Drowned (seat)";

		fatalErrorDescriptions [(int)FatalErrorCause.InsideSmoke]				= "Did not bend under smoke";
		fatalErrorDescriptions [(int)FatalErrorCause.LongInsideSmoke]			= "Headed to farther exits and died in smoke";

		fatalErrorDescriptions [(int)FatalErrorCause.BurstOnAisle]				= "Wasted time and reached by fire (aisle)";
		fatalErrorDescriptions [(int)FatalErrorCause.FallFromWings]				= "Fallen from wings";

		fatalErrorDescriptions [(int)FatalErrorCause.BurstOnSeats]				= "Wasted time and reached by fire (seat)";

		fatalErrorDescriptions [(int)FatalErrorCause.HurtInUnsafeArea]			= "Stayed in unsafe area";

		fatalErrorDescriptions [(int)FatalErrorCause.NoOxygenMask]				= "Did not wear oxygen mask";

		fatalErrorDescriptions [(int)FatalErrorCause.FireDoor]					= "Opened door near fire";
		fatalErrorDescriptions [(int)FatalErrorCause.DebrisDoor]				= "Opened door near debris";

		fatalErrorDescriptions [(int)FatalErrorCause.FallFromBrokenCabin]		= "Fallen from broken cabin";

		fatalErrorDescriptions [(int)FatalErrorCause.WastedTimeOnRaft]			= "Wasted time on raft";

		fatalErrorDescriptions [(int)FatalErrorCause.WastedTimeOnWing]			= "Wasted time on wing";

		fatalErrorDescriptions [(int)FatalErrorCause.Success]					= "Success";

		// Several causes share a sprite. For example, every drowning, burst and long-smoke cause
		// uses the same one.
		fatalSprites [(int)FatalErrorCause.NoSeatBelt]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/SeatBeltFasten");
		fatalSprites [(int)FatalErrorCause.NoBrace]					= Resources.Load <Sprite> ("GUI/BehaviorSprites/SeatBrace");
		fatalSprites [(int)FatalErrorCause.EarlyInflateLiveVest]	= Resources.Load <Sprite> ("GUI/BehaviorSprites/NoLifeVest");
		fatalSprites [(int)FatalErrorCause.WaterDoor]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.NoLifeVest]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/LifeVest");
		fatalSprites [(int)FatalErrorCause.KeepLuggage]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/NoLuggage");
		fatalSprites [(int)FatalErrorCause.DrownOnAisle]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.DrownOnSeats]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.InsideSmoke]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/BendDown");
		fatalSprites [(int)FatalErrorCause.LongInsideSmoke]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.BurstOnAisle]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.FallFromWings]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/Slide");
		fatalSprites [(int)FatalErrorCause.BurstOnSeats]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/GoExit");
		fatalSprites [(int)FatalErrorCause.HurtInUnsafeArea]		= Resources.Load <Sprite> ("GUI/BehaviorSprites/Warning");
		fatalSprites [(int)FatalErrorCause.NoOxygenMask]			= Resources.Load <Sprite> ("GUI/BehaviorSprites/OxygenMask");
		fatalSprites [(int)FatalErrorCause.FireDoor]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.DebrisDoor]				= Resources.Load <Sprite> ("GUI/BehaviorSprites/NoExit");
		fatalSprites [(int)FatalErrorCause.FallFromBrokenCabin]		= Resources.Load <Sprite> ("GUI/BehaviorSprites/Warning");
		fatalSprites [(int)FatalErrorCause.WastedTimeOnRaft]		= Resources.Load <Sprite> ("GUI/BehaviorSprites/Warning");
		fatalSprites [(int)FatalErrorCause.WastedTimeOnWing]		= Resources.Load <Sprite> ("GUI/BehaviorSprites/Warning");
		fatalSprites [(int)FatalErrorCause.Success]					= Resources.Load <Sprite> ("GUI/BehaviorSprites/MGGoldMedal");

		// AddComponent gives this manager its own source, so PlayOneShot calls here do not cut off
		// sounds on other objects.
		audioSource = gameObject.AddComponent <AudioSource> ();
		audioSource.spatialBlend	= 0f;

		turbulence 					= Resources.Load ("Sounds/EvacGameSounds/Shared/Turbulence") as AudioClip;
		bodyHit 					= Resources.Load ("Sounds/EvacGameSounds/Shared/BodyHit") as AudioClip;
		bump						= Resources.Load ("Sounds/EvacGameSounds/Shared/Bump") as AudioClip;
		splash 						= Resources.Load ("Sounds/EvacGameSounds/Shared/WaterSplash") as AudioClip;
		heartBeats 					= Resources.Load ("Sounds/EvacGameSounds/Shared/HeartBeats") as AudioClip;
		drown 						= Resources.Load ("Sounds/EvacGameSounds/Shared/Drown") as AudioClip;
		explosion 					= Resources.Load ("Sounds/FireExplosion") as AudioClip;
		suffocation 			 	= Resources.Load ("Sounds/EvacGameSounds/Shared/Suffocation") as AudioClip;
		painScream 					= Resources.Load ("Sounds/EvacGameSounds/Shared/PainScream") as AudioClip;

		userGO 						= GameObject.Find ("MaleUser");
		userAnimator 				= userGO.GetComponent <Animator> ();

		// Resetting to null makes the next Update rebind every panel.
		myGOMCanvas 				= null;

		userControls				= userGO.GetComponent <EvacGameUserControlsNew> ();

		luggageOnShelf				= GameObject.Find ("LuggageOnShelf");
		
    }


    /// <summary>
    /// The UI lookups are by name and run once, because myGOMCanvas is set during the same pass.
    /// After that, every frame only redraws.
    /// </summary>
    void Update () 
	{
		if (myGOMCanvas == null)
		{

			textPanel				= GameObject.Find ("MessageTextPanel").GetComponent <Image> ();

			gameOverText			= textPanel.transform.Find ("GameOverText").GetComponent<Text>();
			gameOverImage			= textPanel.transform.Find ("Image").GetComponent<Image>();

			retryOrExitButtons		= textPanel.transform.Find ("RetryOrExitButtons").gameObject;
			// Hidden at bind time so the buttons stay hidden until ShowMessage turns them on.
			retryOrExitButtons.SetActive (false);

			myGOMCanvas 			= GameObject.Find ("Canvas");

			// Keeps the current x offset and sets the panel's bottom edge 100 units above its
			// anchor.
			textPanel.rectTransform.offsetMin 		= new Vector2(textPanel.rectTransform.offsetMin.x, 100);

			// BloodPanel is looked up as a child of the object named "Canvas", not of the text
			// panel.
			bloodPanel				= myGOMCanvas.transform.Find ("BloodPanel").GetComponent <Image> ();

		}

		DrawNewGUI ();

	}

	/// <summary>
	/// A plain table lookup by the cast cause. It returns the short description set in Start, for
	/// example "Did not brace" for NoBrace.
	/// </summary>
	public string GetFatalErrorMessage (FatalErrorCause	cause)

	{

		return fatalErrorDescriptions [(int)cause];

	}

	/// <summary>
	/// The order matters. The clock is frozen first, the missing components are fetched, and the
	/// tip and sprite are stored before any sequence starts. ShowMessage can therefore rely on all
	/// of them.
	/// </summary>
	public void GameOver (FatalErrorCause cause) 
	{
		
		// Speed 0 halts the simulation clock. Nothing in this class sets it back; the run ends
		// with a scene load.
		SimulationManager.simulationManagerInstance.simulationClockSpeed = 0f;

		// Components are looked up only when missing, so the calls to userControls and the
		// coroutines that read userPassenger have non-null targets.
		if (userControls == null)
		{

			userControls = userGO.GetComponent <EvacGameUserControlsNew> ();

		}
		if (userPassenger == null)
		{

			userPassenger = userGO.GetComponent <UserPassenger> ();

		}

		// Stored here rather than in ShowMessage, so every sequence shows the tip and sprite of
		// the cause it was started with.
		actualString 			= safetyTips [(int)cause];
		actualSprite 			= fatalSprites [(int)cause];

		// Every enum value has exactly one case, so each call starts exactly one sequence.
		// DisableInteraction receives true for the door, water-slip, smoke, fire, fall and
		// unsafe-area causes. It receives false for the seat, luggage, drowning, oxygen, raft,
		// wing and success causes.
		switch (cause)
		{
		
			case (FatalErrorCause.NoSeatBelt):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (NoSeatBeltGameOver ());

				break;

			}
			case (FatalErrorCause.NoBrace):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (NoBraceGameOver ());

				break;

			}
			case (FatalErrorCause.EarlyInflateLiveVest):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (EarlyInflateLiveVest ());

				break;

			}
			case (FatalErrorCause.WaterDoor):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (WaterDoor ());

				break;

			}
			case (FatalErrorCause.NoLifeVest):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (WaterSlip ());

				break;

			}
			case (FatalErrorCause.KeepLuggage):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (KeepLuggageGameOver ());

				break;

			}
			case (FatalErrorCause.DrownOnAisle):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (WaterInAisle ());

				break;

			}
			case (FatalErrorCause.DrownOnSeats):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (WaterOnSeats ());

				break;

			}
			case (FatalErrorCause.InsideSmoke):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (SmokeGameOver ());

				break;

			}
			case (FatalErrorCause.LongInsideSmoke):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (LongSmokeGameOver ());

				break;

			}
			case (FatalErrorCause.BurstOnAisle):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (BurstOnAisle ());

				break;

			}
			case (FatalErrorCause.FallFromWings):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (FallFromWings ());

				break;

			}
			case (FatalErrorCause.FallFromBrokenCabin):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (FallFromBrokenCabin ());

				break;

			}
			case (FatalErrorCause.BurstOnSeats):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (BurstOnSeats ());

				break;

			}
			case (FatalErrorCause.HurtInUnsafeArea):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (HurtInUnsafeArea ());

				break;

			}
			case (FatalErrorCause.NoOxygenMask):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (NoOxygenMaskGameOver ());

				break;

			}
			case (FatalErrorCause.FireDoor):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (FireDoor ());

				break;

			}
			case (FatalErrorCause.DebrisDoor):
			{

				userControls.DisableInteraction (true);

				StartCoroutine (DebrisDoor ());

				break;

			}
			case (FatalErrorCause.WastedTimeOnRaft):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (WastedTimeOnRaft ());

				break;

			}
			case (FatalErrorCause.WastedTimeOnWing):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (WastedTimeOnWing ());

				break;

			}
			case (FatalErrorCause.Success):
			{

				userControls.DisableInteraction (false);

				StartCoroutine (Success ());

				break;

			}

		}

	}

	/// <summary>
	/// Fades out, waits one second to match the one-second fade, then shows the message.
	/// </summary>
	IEnumerator KeepLuggageGameOver ()
	{
	
		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);


		StartCoroutine (ShowMessage ());

	}

	/// <summary>
	/// Turbulence sound and shake start first. After 1.3 seconds comes the impact: the bump sound,
	/// stronger shake and the EGOBump trigger. When fearful, the blood overlay and heartbeat start
	/// 0.35 seconds after impact, the shake eases to 0.05 at 1.5 seconds, and two more seconds pass
	/// before the fade.
	/// </summary>
	IEnumerator NoSeatBeltGameOver ()

	{

		audioSource.clip		= turbulence;
		audioSource.volume		= 1f;
		audioSource.Play ();

		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;

		yield return new WaitForSeconds (1.3f);

		if (fearful)
		{
		
			audioSource.PlayOneShot (bodyHit, 1f);

		}

		audioSource.PlayOneShot (bump, 1f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful)
		{
		
			// The wait after the overlay is 1.5 - 0.35 = 1.15 seconds, so the shake eases exactly
			// 1.5 seconds after impact.
			float hitTime = 0.35f;
			yield return new WaitForSeconds (hitTime);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);
			audioSource.PlayOneShot (heartBeats, 1f);

			yield return new WaitForSeconds (1.5f - hitTime);

			ShakeCamera.instance.Intensity = 0.05f;

			yield return new WaitForSeconds (2f);

		}

		ShakeCamera.instance.Intensity = 0f;

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		// The overlay fades down only after the screen is black, so the player never sees it
		// clear.
		if (fearful)
		{
		
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		// The Unity object check skips the reset when the scene has no ExplosionManager.
		if (ExplosionManager.instance)
		{
		
			ExplosionManager.instance.Reset ();

		}

		// The passenger is put back in a seated idle pose, not bracing, behind the black screen
		// before the message appears.
		userPassenger.isBracing					= false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Same impact sequence as the seat-belt case, but without the turbulence clip and with a
	/// 0.5-second lead-in instead of 1.3 seconds.
	/// </summary>
	IEnumerator NoBraceGameOver ()
	{

		ShakeCamera.instance.Intensity = fearful ? 0.5f : 0.1f;

		yield return new WaitForSeconds (0.5f);

		if (fearful)
		{

			audioSource.PlayOneShot (bodyHit, 1f);

		}

		audioSource.PlayOneShot (bump, 1f);

		ShakeCamera.instance.Intensity = fearful ? 1.5f : 0.5f;

		userAnimator.SetTrigger ("EGOBump");

		if (fearful)
		{

			float hitTime = 0.35f;
			yield return new WaitForSeconds (hitTime);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);
			audioSource.PlayOneShot (heartBeats, 1f);

			yield return new WaitForSeconds (1.5f - hitTime);

			ShakeCamera.instance.Intensity = 0.05f;

			yield return new WaitForSeconds (2f);

		}

		ShakeCamera.instance.Intensity = 0f;

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		if (fearful)
		{

			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		if (ExplosionManager.instance)
		{

			ExplosionManager.instance.Reset ();

		}

		userPassenger.isBracing					= false;
		userAnimator.SetBool ("Brace", false);
		userAnimator.Play ("IdleSeatedStill");

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Adds an UnderWater component to the user camera and places the drown effect 0.35 units in
	/// front of the passenger, facing the same way. Shake starts after one second and the EGODrown
	/// trigger after another 0.5 seconds.
	/// </summary>
	IEnumerator WaterDoor () 
	{

		GameObject.Find ("UserCamera").AddComponent <UnderWater> ();
		DrownEffect.instance.GetComponent <Transform> ().position		= userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.35f;
		DrownEffect.instance.GetComponent <Transform> ().rotation		= userPassenger.myTransform.rotation;
		DrownEffect.instance.upValue 									= 2f;
		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity		= 0.08f;

		yield return new WaitForSeconds (0.5f);

		userAnimator.SetTrigger ("EGODrown");
		if (fearful)
		{
			// Fearful timing: the drown sound plays 2.2 seconds after the trigger and the wait
			// ends 2.8 seconds later, 5 seconds in total. The calm branch waits 3 seconds.
			float drownTime = 2.2f;
			yield return new WaitForSeconds (drownTime);
			audioSource.PlayOneShot (drown, 1f);

			yield return new WaitForSeconds (5f - drownTime);

		}

		else
		{
		
			yield return new WaitForSeconds (3f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		// The door closes behind the black screen, then the drown effect, shake and pose are reset
		// before the message.
		openedDoor.StartClosingFloorLevel ();

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity 	= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	IEnumerator FireDoor () 
	{

		// A door on the wings that is not at floor level uses the seated death animation and
		// resets the door model. Every other door takes the standing branch below.
		if (openedDoor.isOnWings && !openedDoor.isFloorLevel)
		{
		
			yield return new WaitForSeconds (1f);

			ShakeCamera.instance.Intensity = 0.02f;

			yield return new WaitForSeconds (1f);

			if (fearful)
			{

				audioSource.PlayOneShot (explosion, 1f);

				yield return new WaitForSeconds (0.2f);

			}

			// A fire prefab is spawned at the passenger's position with no rotation. It is kept in
			// a local variable so it can be destroyed after the fade.
			Fire myFire								= ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent <Fire> ();
			myFire.SetActive (true);

			yield return new WaitForSeconds (0.5f);

			userAnimator.CrossFade ("EvacGameSpecific.DeathFireSeated", 0.2f);

			if (fearful)
			{

				audioSource.PlayOneShot (painScream, 1f);

				yield return new WaitForSeconds (2.5f);

			}

			else
			{

				yield return new WaitForSeconds (2.5f);

			}

			FadeInOut.instance.FadeOut (1f);
			yield return new WaitForSeconds (1f);

			Destroy (myFire.gameObject);

			ShakeCamera.instance.Intensity 		= 0f;

			// The idle state played matches where the passenger is: seated or on the seat block.
			if (userPassenger.isSeated)

			{

				userAnimator.Play ("Seated.IdleSeatedStill");

			}

			else
			{

				userAnimator.Play ("OnSeatBlock.IdleOnSeatBlockStill");

			}

			yield return new WaitForSeconds (0.2f);

			// The door's Rigidbody and NavMeshObstacle are removed and the door model is set to a
			// fixed local position and rotation. Then open is set to false, so the scene shows the
			// door closed behind the message.
			Destroy (openedDoor.doorModel.GetComponent <Rigidbody> ());
			Destroy (openedDoor.doorModel.GetComponent <NavMeshObstacle> ());

			openedDoor.doorModel.transform.localPosition		= new Vector3 (1.81f, 4.74f, 2.41f);
			openedDoor.doorModel.transform.localRotation		= Quaternion.Euler (0f, 270f, 0f);
			openedDoor.open										= false;

			StartCoroutine (ShowMessage());

		}

		else
		{
			// Same timing as the branch above, but with the standing DeathFire animation and no
			// door reset.
			yield return new WaitForSeconds (1f);

			ShakeCamera.instance.Intensity = 0.02f;

			yield return new WaitForSeconds (1f);

			if (fearful)
			{

				audioSource.PlayOneShot (explosion, 1f);

				yield return new WaitForSeconds (0.2f);

			}

			Fire myFire								= ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent <Fire> ();
			myFire.SetActive (true);

			yield return new WaitForSeconds (0.5f);

			userAnimator.CrossFade ("EvacGameSpecific.DeathFire", 0.2f);

			if (fearful)
			{

				audioSource.PlayOneShot (painScream, 1f);

				yield return new WaitForSeconds  (2.5f);

			}

			else
			{

				yield return new WaitForSeconds  (2.5f);

			}

			FadeInOut.instance.FadeOut (1f);
			yield return new WaitForSeconds (1f);

			Destroy (myFire.gameObject);

			ShakeCamera.instance.Intensity 		= 0f;

			yield return new WaitForSeconds (0.2f);

			StartCoroutine (ShowMessage());

		}

	}

	/// <summary>
	/// Spawns the debris prefab as a child of the opened door, 0.9 units along its local z and
	/// turned 90 degrees. Its animator gets the Scrap flag after 0.75 seconds, at the same moment
	/// the shake starts. The debris is not destroyed here.
	/// </summary>
	IEnumerator DebrisDoor () 
	{

		Transform scrapT 				= (GameObject.Instantiate (Resources.Load ("Prefabs/Debris"))as GameObject).GetComponent <Transform> ();

		scrapT.parent					= openedDoor.transform;
		scrapT.localPosition			= new Vector3 (0, 0, 0.9f);
		scrapT.localRotation			= Quaternion.Euler (0, 90, 0);

		yield return new WaitForSeconds (0.75f);

		scrapT.GetComponent <Animator> ().SetBool ("Scrap", true);

		ShakeCamera.instance.Intensity		= 0.08f;

		yield return new WaitForSeconds (0.75f);

		// When fearful, the body hit comes 0.75 seconds after the shake starts. The blood overlay
		// follows 0.5 seconds later and the pain scream 0.5 seconds after that.
		if (fearful)
		{

			audioSource.PlayOneShot (bodyHit, 1f);

			yield return new WaitForSeconds (0.5f);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			yield return new WaitForSeconds (0.5f);

			audioSource.PlayOneShot (painScream, 1f);

		}

		// Reuses the EGOSmoke trigger for the collapse animation.
		userAnimator.SetTrigger ("EGOSmoke");

		yield return new WaitForSeconds (1.2f);

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		if (fearful)
		{
			
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		ShakeCamera.instance.Intensity 		= 0f;

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Same drowning sequence as WaterDoor, with three differences: the effect is 0.4 units ahead,
	/// upValue is 2.5, and the trigger waits 1.5 seconds after the shake. No door is closed
	/// afterwards.
	/// </summary>
	IEnumerator WaterInAisle ()
	{

		GameObject.Find ("UserCamera").AddComponent <UnderWater> ();
		DrownEffect.instance.GetComponent <Transform> ().position		= userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.4f;
		DrownEffect.instance.GetComponent <Transform> ().rotation		= userPassenger.myTransform.rotation;
		DrownEffect.instance.upValue 									= 2.5f;
		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity 	= 0.08f;

		yield return new WaitForSeconds(1.5f);

		userAnimator.SetTrigger ("EGODrown");
		if (fearful)
		{
			float drownTime = 2.2f;
			yield return new WaitForSeconds (drownTime);
			audioSource.PlayOneShot (drown, 1f);

			yield return new WaitForSeconds (5f - drownTime);

		}

		else
		{

			yield return new WaitForSeconds (3f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity 	= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// The passenger's position is saved before the knock-down so it can be put back behind the
	/// black screen.
	/// </summary>
	IEnumerator BurstOnAisle ()
	{

		Vector3 beforeKOPosition						= userPassenger.transform.position;

		ShakeCamera.instance.Intensity 					= 0.02f;
		userAnimator.SetBool ("BentDown", false);

		if (fearful)
		{

			audioSource.PlayOneShot (explosion, 1f);

			yield return new WaitForSeconds (1f);

		}

		// Clears BentDown and polls every 0.1 seconds until base layer 0 is in the Idle state.
		// EGOFire is only triggered once that state is reached.
		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName("Idle"))
		{
			
			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);

		}

		userAnimator.SetTrigger ("EGOFire");

		Fire myFire										= ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent <Fire> ();
		myFire.SetActive (true);

		if (fearful)
		{

			audioSource.PlayOneShot (painScream, 1f);

			yield return new WaitForSeconds (2f);

		}

		else
		{

			yield return new WaitForSeconds (2f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		Destroy (myFire.gameObject);

		ShakeCamera.instance.Intensity 					= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		// If the passenger is still flagged as bent down, the BentDown pose is applied again so
		// the restored pose matches that flag.
		if (userPassenger.isBentDown)
		{

			userAnimator.SetBool ("BentDown", true);

			yield return new WaitForSeconds (0.1f);
		}

		userPassenger.transform.position				= beforeKOPosition;

		yield return new WaitForSeconds (0.1f);

		// List.Find returns null when no element matches. The first matching group wins: left
		// aisles, then right aisles, then wings. Only x is replaced by the named marker's x; y and
		// z stay as saved.
		if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.From1To2L || x.aisleName == Aisle.AisleName.From2To3L || x.aisleName == Aisle.AisleName.From3To4L || x.aisleName == Aisle.AisleName.From4To5L) != null)
		{
		
			userPassenger.transform.position			= new Vector3 (GameObject.Find ("From3To4L").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);

		}

		else if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.From1To2R || x.aisleName == Aisle.AisleName.From2To3R || x.aisleName == Aisle.AisleName.From3To4R || x.aisleName == Aisle.AisleName.From4To5R) != null)
		{
		
			userPassenger.transform.position			= new Vector3 (GameObject.Find ("From3To4R").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);

		}

		else if (userPassenger.currentAisles.Find (x => x.aisleName == Aisle.AisleName.WingsTo1 || x.aisleName == Aisle.AisleName.WingsTo2) != null)
		{
		
			userPassenger.transform.position			= new Vector3 (GameObject.Find ("WingsTo1").transform.position.x, beforeKOPosition.y, beforeKOPosition.z);

		}

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Fire sequence for a passenger on the seats. The seated death cross-fade starts at the same
	/// moment the fire spawns, without waiting for Idle.
	/// </summary>
	IEnumerator BurstOnSeats ()
	{

		ShakeCamera.instance.Intensity 		= 0.02f;

		yield return new WaitForSeconds (0.2f);

		if (fearful)
		{

			audioSource.PlayOneShot (explosion, 1f);

			yield return new WaitForSeconds (1f);

		}

		userAnimator.CrossFade ("EvacGameSpecific.DeathFireSeated", 0.2f);

		Fire myFire								= ((GameObject)Instantiate (Resources.Load ("Prefabs/GameOverFire"), userPassenger.transform.position, Quaternion.identity)).GetComponent <Fire> ();
		myFire.SetActive (true);

		if (fearful)
		{

			audioSource.PlayOneShot (painScream, 1f);

			yield return new WaitForSeconds (2.5f);

		}

		else
		{

			yield return new WaitForSeconds (2.5f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		Destroy (myFire.gameObject);

		ShakeCamera.instance.Intensity 		= 0f;

		// Chooses which idle state to play from isSeated, the same way FireDoor does.
		if (userPassenger.isSeated)

		{

			userAnimator.Play ("Seated.IdleSeatedStill");

		}

		else
		{

			userAnimator.Play ("OnSeatBlock.IdleOnSeatBlockStill");

		}

		yield return new WaitForSeconds (0.2f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Short smoke death: light shake, EGOSmoke after 0.2 seconds, two seconds of suffocation or
	/// silence, then the fade.
	/// </summary>
	IEnumerator SmokeGameOver ()
	{

		ShakeCamera.instance.Intensity 					= 0.02f;

		yield return new WaitForSeconds (0.2f);

		userAnimator.SetTrigger ("EGOSmoke");

		if (fearful)
		{

			audioSource.PlayOneShot (suffocation, 1f);

			yield return new WaitForSeconds (2f);

		}

		else
		{

			yield return new WaitForSeconds (2f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity 					= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());



	}

	/// <summary>
	/// Waits for the Idle state, as BurstOnAisle does, before triggering EGOSmoke. After the fade
	/// it restores BentDown from the passenger flag.
	/// </summary>
	IEnumerator LongSmokeGameOver ()
	{

		ShakeCamera.instance.Intensity 					= 0.02f;

		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName("Idle"))
		{
			
			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);

		}

		userAnimator.SetTrigger ("EGOSmoke");

		if (fearful)
		{

			audioSource.PlayOneShot (suffocation, 1f);

			yield return new WaitForSeconds (2f);

		}

		else
		{

			yield return new WaitForSeconds (2f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity 					= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		if (userPassenger.isBentDown)
		{

			userAnimator.SetBool ("BentDown", true);

			yield return new WaitForSeconds (0.1f);
		}

		StartCoroutine (ShowMessage());


	}

	/// <summary>
	/// Suffocation sequence. It uses the EGOBump trigger, waits 1.5 seconds and then fades.
	/// </summary>
	IEnumerator NoOxygenMaskGameOver ()
	{

		ShakeCamera.instance.Intensity 					= 0.02f;

		yield return new WaitForSeconds (0.2f);

		userAnimator.SetTrigger ("EGOBump");

		if (fearful)
		{

			audioSource.PlayOneShot (suffocation, 1f);

			yield return new WaitForSeconds (1.5f);

		}

		else
		{

			yield return new WaitForSeconds (1.5f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity 					= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// The effect is placed 0.4 units ahead when the animator's Seated flag is set and 0.5 units
	/// otherwise. Unlike the door and aisle variants, this one sets no animator trigger and plays
	/// no idle state.
	/// </summary>
	IEnumerator WaterOnSeats () 
	{

		GameObject.Find ("UserCamera").AddComponent <UnderWater> ();
		if (userAnimator.GetBool ("Seated"))
		{
			
			DrownEffect.instance.GetComponent <Transform> ().position = userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.4f;

		}

		else
		{
		
			DrownEffect.instance.GetComponent <Transform> ().position = userPassenger.myTransform.position + userPassenger.myTransform.forward * 0.5f;

		}
		DrownEffect.instance.GetComponent <Transform> ().rotation		= userPassenger.myTransform.rotation;
		DrownEffect.instance.upValue 									= 2f;
		DrownEffect.instance.Play ();

		yield return new WaitForSeconds (1f);

		ShakeCamera.instance.Intensity 	= 0.08f;

		yield return new WaitForSeconds(1.5f);

		if (fearful)
		{
			
			float drownTime = 2.2f;
			yield return new WaitForSeconds (drownTime);
			audioSource.PlayOneShot (drown, 1f);

			yield return new WaitForSeconds (5f - drownTime);

		}

		else
		{

			yield return new WaitForSeconds (3f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		DrownEffect.instance.Reset ();

		ShakeCamera.instance.Intensity 	= 0f;

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Slip into the water. When fearful, the splash plays 1.5 seconds after the trigger and the
	/// wait totals 5.5 seconds; otherwise the wait is 2 seconds.
	/// </summary>
	IEnumerator WaterSlip ()
	{

		GameObject.Find ("UserCamera").AddComponent <UnderWater> ();
		ShakeCamera.instance.Intensity 	= 0.08f;

		userAnimator.SetTrigger ("EGOSlip");
		if (fearful)
		{
			
			float timeSplsh = 1.5f;
			yield return new WaitForSeconds (timeSplsh);
			audioSource.PlayOneShot (splash, 1f);

			yield return new WaitForSeconds (5.5f - timeSplsh);

		}

		else
		{

			yield return new WaitForSeconds (2f);

		}
			
		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		// The user is moved to the "OutsideRespawnPlace" child of the object named by chosenExit.
		// This throws if that object or child is missing.
		userGO.transform.position					= GameObject.Find (userPassenger.chosenExit).transform.Find ("OutsideRespawnPlace").position;

		ShakeCamera.instance.Intensity 	= 0f;

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Slip from the wings. When fearful, the overlay and body hit come one second after the
	/// trigger and the shake eases one second later. The overlay is faded down behind the black
	/// screen.
	/// </summary>
	IEnumerator FallFromWings ()
	{

		ShakeCamera.instance.Intensity 	= 0.08f;

		userAnimator.SetTrigger ("EGOSlip");
		if (fearful)
		{

			yield return new WaitForSeconds (1f);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (bodyHit, 1f);

			yield return new WaitForSeconds (1f);

			ShakeCamera.instance.Intensity = 0.05f;

		}

		else
		{

			yield return new WaitForSeconds (1f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);


		if (fearful)
		{

			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		ShakeCamera.instance.Intensity 	= 0f;

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Waits for Idle, as BurstOnAisle does, then triggers EGOSlip and slides the passenger one
	/// unit along z over one second.
	/// </summary>
	IEnumerator FallFromBrokenCabin ()
	{

		ShakeCamera.instance.Intensity 					= 0.08f;

		while (!userAnimator.GetCurrentAnimatorStateInfo (0).IsName("Idle"))
		{

			userAnimator.SetBool ("BentDown", false);
			yield return new WaitForSeconds (0.1f);

		}

		userAnimator.SetTrigger ("EGOSlip");

		float time = 0;

		{

			Vector3 startPos						= userPassenger.myTransform.position;

			Vector3 stopPos;

			// Slides toward +z when the passenger is closer to the head bottom position than to
			// the tail bottom position, and toward -z otherwise. The cast throws if the simulation
			// manager is not a SimulationManagerForMG.
			if (Utils.FloorDistance (startPos, ((SimulationManagerForMG)SimulationManager.simulationManagerInstance).originalHeadBottomPosition) < Utils.FloorDistance (startPos, ((SimulationManagerForMG)SimulationManager.simulationManagerInstance).originalTailBottomPosition))
			{
		
				stopPos								= new Vector3 (userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.myTransform.position.z + 1f);

			}

			else
			{

				stopPos								= new Vector3 (userPassenger.myTransform.position.x, userPassenger.myTransform.position.y, userPassenger.myTransform.position.z - 1f);

			}

			while (time < 1f)
			{
			
				// SmoothStep eases both ends. At time 0.25 alpha is 0.15625, and at 0.5 it is 0.5,
				// so the passenger has moved half a unit.
				float alpha							= Mathf.SmoothStep (0f, 1f, time / 1f);
				userPassenger.myTransform.position	= Vector3.Lerp (startPos, stopPos, alpha);

				time								+= Time.deltaTime;

				yield return null;

			}

		}

		if (fearful)
		{

			yield return new WaitForSeconds (1f);

			// A water evacuation gets the underwater camera and a splash. A ground evacuation gets
			// the blood overlay and a body hit.
			if (SimulationManager.simulationManagerInstance.evacuationIsOnWater)
			{

				GameObject.Find ("UserCamera").AddComponent <UnderWater> ();

				audioSource.PlayOneShot (splash, 1f);

				yield return new WaitForSeconds (1f);

			}

			else
			{
				
				goreFader.Reset (0.5f);
				goreFader.StartFadeUp (1);

				audioSource.PlayOneShot (bodyHit, 1f);

			}

			ShakeCamera.instance.Intensity = 0.05f;

		}

		else
		{

			yield return new WaitForSeconds (1f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);


		// Fades the overlay down only in the case where it was faded up above.
		if (fearful && !SimulationManager.simulationManagerInstance.evacuationIsOnWater)
		{
		
			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		ShakeCamera.instance.Intensity 					= 0f;

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// When fearful, an explosion plays, and after one second the overlay and body hit start.
	/// EGOFire is then triggered and two seconds pass before the fade.
	/// </summary>
	IEnumerator HurtInUnsafeArea ()
	{

		ShakeCamera.instance.Intensity 		= 0.08f;

		if (fearful)
		{

			audioSource.PlayOneShot (explosion, 1f);

			yield return new WaitForSeconds (1f);

			goreFader.Reset (0.5f);
			goreFader.StartFadeUp (1);

			audioSource.PlayOneShot (bodyHit, 1f);

		}

		userAnimator.SetTrigger ("EGOFire");

		if (fearful)
		{

			yield return new WaitForSeconds (2f);

		}

		else
		{

			yield return new WaitForSeconds (2f);

		}

		FadeInOut.instance.FadeOut (1f);
		yield return new WaitForSeconds (1f);


		if (fearful)
		{

			goreFader.Reset (0.5f);
			goreFader.StartFadeDown (1);

		}

		ShakeCamera.instance.Intensity 					= 0f;
		userAnimator.Play ("Idle");

		yield return new WaitForSeconds (0.1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Plays the voice line on the AudioSource of the object named "2DSoundEvent". When subtitles
	/// are on and a subtitle manager exists, it shows an Italian or English subtitle. The
	/// six-second wait lets the line play before the fade.
	/// </summary>
	IEnumerator EarlyInflateLiveVest ()

	{

		AudioSource eventAudioSource				= GameObject.Find ("2DSoundEvent").GetComponent <AudioSource>();

		eventAudioSource.PlayOneShot (Resources.Load <AudioClip> ("Sounds/EvacGameSounds/Shared/English/GP_InflateOutside"), 1f);

		if (SimulationManager.simulationManagerInstance.useSubtitles && SubtitleManager.subtitleManagerInstance)
		{
		
			if (SimulationManager.simulationManagerInstance.subtitleLanguage == MelmevelEnums.MelmevelSupportedLanguages.Italiano)

			{

				SubtitleManager.subtitleManagerInstance.StartNewSubtitle ("No! Non dovevi gonfiarla adesso!\\nNon hai sentito? Bisogna gonfiarla solo quando si sta per uscire!");

			}

			else

			{

				SubtitleManager.subtitleManagerInstance.StartNewSubtitle ("No! You have not to inflate it now!\\nHaven't you heard? You should inflate it only when leaving the aircraft!");

			}

		}

		yield return new WaitForSeconds (6);

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		// Behind the black screen, the inflated flag is cleared and the first blend shape of the
		// LifeVest mesh, found by its bone path, is set to weight 100.
		userPassenger.hasInflatedLiveVest 			= false;
		userPassenger.transform.Find ("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest").GetComponent <SkinnedMeshRenderer> ().SetBlendShapeWeight(0, 100);

		StartCoroutine (ShowMessage());

	}


	/// <summary>
	/// No effects for this cause: fade for one second, then the message.
	/// </summary>
	IEnumerator WastedTimeOnRaft ()
	{

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		StartCoroutine (ShowMessage());

	}

	IEnumerator WastedTimeOnWing ()
	{

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		StartCoroutine (ShowMessage());

	}

	/// <summary>
	/// Same fade as the other short cases, but ShowMessage receives true, which is passed to
	/// SaveLog.
	/// </summary>
	IEnumerator Success ()
	{

		FadeInOut.instance.FadeOut (1f);

		yield return new WaitForSeconds (1f);

		StartCoroutine (ShowMessage (true));

	}

	/// <summary>
	/// The log is saved and hurt effects are disabled globally first. Then the panel fades in, and
	/// the buttons appear one second later.
	/// </summary>
	IEnumerator ShowMessage (bool success = false)
	{
		
		EvacGameLogger.loggerInstance.SaveLog (success);

		PassengerPersonalizationManager.globalEnableHurt = false;

		visualizeMessage = true;
		showMessageFader.Reset (1f);
		showMessageFader.StartFadeUp(1);

		// The button label follows the same level-8 test that NewEdit uses to choose its scene.
		if (EvacGameLogger.loggerInstance.levelNum == 8)
		{
            retryOrExitButtons.transform.Find("NewEdit/Text").GetComponent<Text>().text = "EDIT";
		}
		else
		{
			retryOrExitButtons.transform.Find("NewEdit/Text").GetComponent<Text>().text = "NEW";
		}


		yield return new WaitForSeconds (1f);

		retryOrExitButtons.SetActive (true);

	}

	/// <summary>
	/// Destroys at most one level-generation object, checking ElevgenUI first, then ElevgenRandom,
	/// then ElevgenEditorScenario. It then closes the panel and loads the menu scene.
	/// </summary>
	public void ExitToMenu ()
	{

		ElevgenUI elevgenUI = FindObjectOfType <ElevgenUI> ();
		ElevgenRandom elevgenRandom = FindObjectOfType <ElevgenRandom> ();
        ElevgenEditorScenario elevgenEditorScenario = FindObjectOfType <ElevgenEditorScenario> ();

        if (elevgenUI)
		{

			Destroy (elevgenUI.gameObject);

		}

		else if (elevgenRandom)
		{
		
			Destroy (elevgenRandom.gameObject);

		}
        else if (elevgenEditorScenario)
        {

            Destroy(elevgenEditorScenario.gameObject);

        }


        StartCoroutine (CloseSimulationAndLoadScene ("EG_Menu_Mobile"));

	}


	/// <summary>
	/// The logger object is destroyed before the scene reload, so the reloaded scene does not keep
	/// this run's logger.
	/// </summary>
	public void Retry ()
	{

		Destroy (EvacGameLogger.loggerInstance.gameObject);

		StartCoroutine (CloseSimulationAndLoadScene ("AirbusA320"));

	}

	/// <summary>
	/// Level 8 destroys the logger and opens the level editor. Any other level also destroys an
	/// ElevgenRandom if one exists, then reloads the aircraft scene.
	/// </summary>
	public void NewEdit ()
	{

		if (EvacGameLogger.loggerInstance.levelNum == 8) // It is a custom editor level
		{

			Destroy(EvacGameLogger.loggerInstance.gameObject);
			StartCoroutine(CloseSimulationAndLoadScene("LevelEditor"));
		}
		else
		{
			ElevgenRandom elevgenRandom = FindObjectOfType<ElevgenRandom>();
			if (elevgenRandom)
			{
				Destroy(elevgenRandom.gameObject);
			}

			Destroy(EvacGameLogger.loggerInstance.gameObject);

			StartCoroutine(CloseSimulationAndLoadScene("AirbusA320"));
		}


	}

	/// <summary>
	/// The fader drops the panel. After 0.5 seconds the buttons hide, and after another 0.5 seconds
	/// the message flag clears and the named scene loads.
	/// </summary>
	IEnumerator CloseSimulationAndLoadScene (string sceneName)
	{

		showMessageFader.Reset (1f);
		showMessageFader.StartFadeDown (1);
		yield return new WaitForSeconds (0.5f);
		retryOrExitButtons.SetActive (false);

		yield return new WaitForSeconds (0.5f);	
		
		visualizeMessage = false;

		SceneManager.LoadScene (sceneName);

	}

	/// <summary>
	/// Called every frame from Update after binding. The panel alpha is capped at 0.85, while the
	/// text and image follow the fader's cosine value directly.
	/// </summary>
	void DrawNewGUI ()
	{

		if (visualizeMessage)
		{

			textPanel.color 	= new Color (1f, 1f, 1f, Mathf.Min (showMessageFader.GetCosValue (), 0.85f));
			gameOverText.color 	= new Color (1f, 1f, 1f, showMessageFader.GetCosValue ());
			gameOverText.text	= actualString;
			gameOverImage.color	= new Color (1f, 1f, 1f, showMessageFader.GetCosValue ());
			gameOverImage.sprite= actualSprite;

		}

		else
		{
		
			textPanel.color 	= new Color (1f, 1f, 1f, 0f);
			gameOverText.color 	= new Color (1f, 1f, 1f, 0f);
			gameOverImage.color = new Color (1f, 1f, 1f,0f);

		}

		if (goreFader.GetValue () > 0)
		{
		
			// The pulse follows sin(5t), about 1.26 seconds per cycle, mapped onto the range 0 to
			// 0.4. For example, sin = 0 gives 0.2.
			float soft	= Mathf.Lerp (0f, 0.4f, (Mathf.Sin((Time.time) * 5) + 1f) * 0.5f);
			// The overlay alpha is the fader's cosine value times 0.6 plus the pulse. With a
			// cosine value of 1 and a peak pulse of 0.4, it reaches 1.
			bloodPanel.color	= new Color (1f, 1f, 1f, goreFader.GetCosValue () * 0.6f + soft);

		}

		else
		{
		
			bloodPanel.color	= new Color (1f, 1f, 1f, 0f);

		}

	}


}
