/*
 * Animates the aircraft after impact by moving the ground instead of the plane. Init caches named
 * scene transforms and sets the gear pose, and Update does nothing until both Init and the static
 * StartAnimation have run. Update then either plays the damage animations once, when DamageManager
 * reports damage, or drops the gear and ends the run. BreakGearAnim ramps the shared yOffset from
 * 0 to 1, and each frame Update raises the ground in step with it, deforming gear and engines on
 * land or hiding the gear on water. CompleteStop clears simulationStarted, which halts Update.
 */
using UnityEngine;
using System.Collections;
using Schemas;
using System.Collections.Generic;

public class PlaneAnimator : MonoBehaviour
{

	#region Variables

	/// <summary>
	/// Set in Awake. The static BreakGear goes through it, so static calls act on the PlaneAnimator
	/// that woke last.
	/// </summary>
	public static PlaneAnimator instance;
	public FlightPhaseType actualPhaseName = FlightPhaseType.PostImpact;

	/// <summary>
	/// Sink progress from 0 to 1, advanced only by BreakGearAnim, which pins it at exactly 1 at the
	/// end so the equality check in Update can succeed.
	/// </summary>
	private float yOffset = 0f;

	[HideInInspector]
	public Transform fuselageBottomLevel;

	[HideInInspector]
	public Transform floorLevel;

	[HideInInspector]
	public Transform leftEngineBottomLevel;

	[HideInInspector]
	public Transform rightEngineBottomLevel;

	[HideInInspector]
	public Transform headBottomLevel;

	[HideInInspector]
	public Transform tailBottomLevel;

	[HideInInspector]
	public Transform leftWingBottomLevel;

	[HideInInspector]
	public Transform rightWingBottomLevel;

	[HideInInspector]
	public Transform rightRearGear;

	[HideInInspector]
	public Transform leftRearGear;

	[HideInInspector]
	public Transform noseGear;

	[HideInInspector]
	public Transform groundPlane;

	[HideInInspector]
	public Transform helixL;

	[HideInInspector]
	public Transform helixR;

	public float realSpeed = 0f;

	private Vector3 leftEngineStartPos;
	private Vector3 rightEngineStartPos;

	private bool gearsBroken = false;

	private bool firstPhase = true;

	private float minFogDistance = 3000f;
	private float maxFogDistance = 6000f;

	/// <summary>
	/// Static, so every instance shares it. StartAnimation sets it, CompleteStop clears it, and
	/// Update runs only while it is true.
	/// </summary>
	public static bool simulationStarted = false;

	private bool initialized = false;

	/// <summary>
	/// True while MoveGears is rotating the gear; a request that arrives during that time is
	/// dropped, not queued.
	/// </summary>
	private bool inGearDeploy = false;

	private float maxAltitude = 600f;

	/// <summary>
	/// Starts at 1, treating the gear as deployed. MoveGears ignores a request whose direction
	/// equals this, so DeployGears on a fresh animator leaves the gear as it is.
	/// </summary>
	private int lastGearDirection = 1;

	#endregion

	#region Init

	private void Awake()
	{
		instance = this;
	}

	public void Init()
	{
		initialized = true;
		actualPhaseName = FlightPhaseType.PostImpact;

		// On water the gear is retracted at once; on land DeployGears is a no-op because
		// lastGearDirection already holds 1. MoveGears waits at least one frame, so the gear
		// transforms looked up below are assigned before it reads them.
		if (SimulationManager.simulationManagerInstance.evacuationIsOnWater)
		{
			RetractGears(true);
		}

		else
		{
			DeployGears(true);
		}


		fuselageBottomLevel = GameObject.Find("FuselageBottomLevel").GetComponent<Transform>();
		floorLevel = GameObject.Find("FloorLevel").GetComponent<Transform>();

		leftEngineBottomLevel = GameObject.Find("LeftEngineBottomLevel").GetComponent<Transform>();
		rightEngineBottomLevel = GameObject.Find("RightEngineBottomLevel").GetComponent<Transform>();
		leftEngineStartPos = leftEngineBottomLevel.position;
		rightEngineStartPos = rightEngineBottomLevel.position;

		headBottomLevel = GameObject.Find("HeadBottomLevel").GetComponent<Transform>();
		tailBottomLevel = GameObject.Find("TailBottomLevel").GetComponent<Transform>();

		leftWingBottomLevel = GameObject.Find("LeftWingBottomLevel").GetComponent<Transform>();
		rightWingBottomLevel = GameObject.Find("RightWingBottomLevel").GetComponent<Transform>();

		helixL = GameObject.Find("Helix_L").GetComponent<Transform>();
		helixR = GameObject.Find("Helix_R").GetComponent<Transform>();

		rightRearGear = GameObject.Find("RearGear_R").GetComponent<Transform>();
		leftRearGear = GameObject.Find("RearGear_L").GetComponent<Transform>();
		noseGear = GameObject.Find("NoseGear").GetComponent<Transform>();

		// The ground plane is optional, and every use of groundPlane checks it first.
		GameObject ground = GameObject.Find("GroundPlane");

		if (ground)
		{
			groundPlane = GameObject.Find("GroundPlane").GetComponent<Transform>();
		}


		// Fog starts at half the scene's end distance. For example, 4000 gives minFogDistance
		// 2000, maxFogDistance 4000, and fog then ends at 2000.
		minFogDistance = RenderSettings.fogEndDistance * 0.5f;
		maxFogDistance = RenderSettings.fogEndDistance;

		RenderSettings.fogEndDistance = minFogDistance;
	}

	#endregion

	private void Update()
	{

		if (!initialized)
		{
			return;
		}

		if (!simulationStarted)
		{
			return;
		}


		// damagesApplied limits ApplyDamages to the first frame that damage is seen; its
		// coroutines then run on their own.
		if (DamageManager.instance.HaveDamages())
		{
			if (!damagesApplied)
			{
				damagesApplied = true;
				ApplyDamages();
			}
		}

		else
		{
			// On water the gear break is started, and the run stops only once yOffset has reached
			// 1. On land without damage the run stops this same frame and yOffset stays 0.
			if (SimulationManager.simulationManagerInstance.evacuationIsOnWater)
			{
				if (yOffset == 1f)
				{
					CompleteStop();
				}

				else
				{
					// BreakGearAnim sets gearsBroken before its first yield, and StartCoroutine
					// runs that part at once, so this call happens only once.
					if (!gearsBroken)
					{
						BreakGear();
					}
				}
			}

			else
			{
				CompleteStop();
			}


		}

		// The ground is lifted by SmoothStep(yOffset) times a reference height: the fuselage
		// bottom on land, or the floor minus 0.5 on water. On land with the fuselage bottom at y =
		// 2 and yOffset = 0.5, SmoothStep gives 0.5 and the ground sits at y = 1; at yOffset = 1
		// it reaches y = 2.
		Vector3 offset =
			-Vector3.up * Mathf.SmoothStep(0, 1, yOffset)
			*
			(	!(SimulationManager.simulationManagerInstance.evacuationIsOnWater)
				?
				fuselageBottomLevel.position.y
				:
				 floorLevel.position.y - 0.5f);

		if (gearsBroken)
		{
			if (!SimulationManager.simulationManagerInstance.evacuationIsOnWater)
			{
				// 0 while the ground is at the engines' start height, 1 once it reaches the
				// fuselage bottom. Without a ground plane the engines keep their start pose.
				if (groundPlane)
				{
					float alpha = Mathf.InverseLerp(leftEngineStartPos.y, fuselageBottomLevel.position.y, groundPlane.position.y);
					DeformEngine(alpha);
				}
				// The gear folds on the same eased curve as the ground rise.
				DeformGears(Mathf.SmoothStep(0f, 1f, yOffset));
			}
			else
			{
				// On water the broken gear is simply hidden.
				leftRearGear.gameObject.SetActive(false);
				rightRearGear.gameObject.SetActive(false);
				noseGear.gameObject.SetActive(false);
			}
		}

		if (groundPlane)
		{
			// The whole position is assigned, so the ground also sits at x = 0 and z = 0.
			// TerrainAttachedObjects is moved to the same point each frame.
			groundPlane.position = -offset;
			GameObject.Find("TerrainAttachedObjects").transform.position = groundPlane.position;
		}
	}

	#region API

	public static void StartAnimation()
	{
		simulationStarted = true;
	}

	/// <summary>
	/// Static entry point that runs BreakGearAnim on instance.
	/// </summary>
	public static void BreakGear()
	{
		instance.StartCoroutine(instance.BreakGearAnim());
	}

	public void DeployGears(bool immediate = false, float delay = 0f)
	{
		StartCoroutine(MoveGears(1, immediate, delay));
	}

	public void RetractGears(bool immediate = false, float delay = 0f)
	{
		StartCoroutine(MoveGears(-1, immediate, delay));
	}

	/// <summary>
	/// Rotates five gear pieces by fixed angles about world axes, relative to their rotations when
	/// the move begins. Each rear leg and its first child turn 80 degrees in opposite senses about
	/// world forward, and the nose gear turns 110 degrees about world right; direction -1 negates
	/// every angle. The delay loop always yields at least one frame, even for delay 0.
	/// </summary>
	IEnumerator MoveGears(int direction = 1, bool immediate = false, float delay = 0f)
	{

		float time = 8f;

		float delayTimer = 0f;

		while (delayTimer <= delay)
		{
			delayTimer += Time.deltaTime;
			yield return null;
		}

		// A request matching the last direction, or one arriving while another move runs, is
		// dropped, so repeated calls cannot turn the gear past its end pose.
		if (lastGearDirection != direction)
		{
			if (!inGearDeploy)
			{
				inGearDeploy = true;
				lastGearDirection = direction;

				Transform[] gearsPieces = 
				{
					leftRearGear,
					leftRearGear.GetChild(0),
					rightRearGear,
					rightRearGear.GetChild(0),
					noseGear
				};

				Quaternion[] startRotations = new Quaternion[gearsPieces.Length];

				Vector3[] directions = 
				{
					Vector3.forward,
					Vector3.forward,
					Vector3.forward,
					Vector3.forward,
					Vector3.right
				};


				float[] angles =
				{
					-80f * direction,
					80f * direction,
					80f * direction,
					-80f * direction,
					110f * direction
				};

				for (int i = 0; i < gearsPieces.Length; i++)
				{
					startRotations[i] = gearsPieces[i].rotation;
				}

				if (!immediate)
				{
					float alpha = 0f;

					while (alpha < 1f)
					{
						// alpha grows by deltaTime/8, so the ease lasts about 8 seconds; at 4
						// seconds alpha is 0.5 and SmoothStep puts each piece halfway round.
						alpha += Time.deltaTime / time;

						for (int i = 0; i < gearsPieces.Length; i++)
						{
							gearsPieces[i].rotation = Quaternion.AngleAxis(Mathf.SmoothStep(0, 1, alpha) * angles[i], directions[i]) * startRotations[i];
						}

						yield return null;
					}
				}

				// Sets the exact end angle whether or not the move was eased, so frame-step
				// overshoot of alpha leaves no error.
				for (int i = 0; i < gearsPieces.Length; i++)
				{
					gearsPieces[i].rotation = Quaternion.AngleAxis(angles[i], directions[i]) * startRotations[i];
				}

				inGearDeploy = false;
			}
		}

		yield return null;
	}



	/// <summary>
	/// Keeps each engine at its start x and lifts its y to the ground when the ground is higher. It
	/// shifts z forward by up to one unit and pitches the engine to -15 degrees about the parent's
	/// x axis; alpha 0.5 gives +0.5 on z and -7.5 degrees.
	/// </summary>
	private void DeformEngine(float alpha)
	{
		leftEngineBottomLevel.position = new Vector3(
			leftEngineStartPos.x,
			Mathf.Max(leftEngineStartPos.y, groundPlane.position.y),
			leftEngineStartPos.z + Vector3.forward.z * alpha);

		leftEngineBottomLevel.localRotation = Quaternion.AngleAxis(-15 * alpha, Vector3.right);

		rightEngineBottomLevel.position = new Vector3(
			rightEngineStartPos.x,
			Mathf.Max(rightEngineStartPos.y, groundPlane.position.y),
			rightEngineStartPos.z + Vector3.forward.z * alpha);

		rightEngineBottomLevel.localRotation = Quaternion.AngleAxis(-15 * alpha, Vector3.right);
	}

	/// <summary>
	/// Eases each gear leg's local rotation from identity to a fixed folded pose; this replaces,
	/// rather than adds to, the pose MoveGears set.
	/// </summary>
	private void DeformGears(float alpha)
	{
		noseGear.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.AngleAxis(85, Vector3.up) * Quaternion.AngleAxis(46.4f, Vector3.right), alpha);

		leftRearGear.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.AngleAxis(66, Vector3.up) * Quaternion.AngleAxis(50, Vector3.right), alpha);

		rightRearGear.localRotation = Quaternion.Lerp(Quaternion.identity, Quaternion.AngleAxis(-66, Vector3.up) * Quaternion.AngleAxis(50, Vector3.right), alpha);
	}

	#endregion



	#region Animations



	/// <summary>
	/// yOffset grows by deltaTime each frame, so the sink takes about one second before it is
	/// pinned at 1.
	/// </summary>
	IEnumerator BreakGearAnim()
	{

		instance.gearsBroken = true;

		while (yOffset < 1f)
		{
			yOffset += Time.deltaTime;
			yield return null;
		}

		yOffset = 1f;
	}

	#endregion



	#region Damages

	public Transform scrapL;
	public Transform scrapR;

	private bool damagesApplied = false;

	/// <summary>
	/// The damage animation and the gear failure run side by side.
	/// </summary>
	void ApplyDamages()
	{
		StartCoroutine(instance.ApplyDamagesAnim());
		StartCoroutine(GearFailureAnim());
	}

	/// <summary>
	/// Over about three seconds (alpha grows by deltaTime/3), eases each part flagged in
	/// DamageManager from its starting pose to an end pose. The head moves 4 units forward and the
	/// tail 15 back, and each wing moves 2 units outward and 1 back while its rotation returns to
	/// identity.
	/// </summary>
	IEnumerator ApplyDamagesAnim()
	{
		Vector3 startHeadPos = headBottomLevel.position;
		Vector3 endHeadPosition = startHeadPos + Vector3.forward * 4f;
		Quaternion startHeadRotation = headBottomLevel.localRotation;
		Quaternion endHeadRotation = Quaternion.AngleAxis(30, Vector3.forward) * Quaternion.AngleAxis(-5, Vector3.up) * Quaternion.identity;

		Vector3 startTailPos = tailBottomLevel.position;
		Vector3 endTailPosition = startTailPos - Vector3.forward * 15;
		Quaternion startTailRotation = tailBottomLevel.localRotation;
		Quaternion endTailRotation = Quaternion.AngleAxis(30, Vector3.forward) * Quaternion.AngleAxis(-5, Vector3.up) * Quaternion.identity;

		Vector3 startLeftWingPos = leftWingBottomLevel.position;
		Vector3 endLeftWingPosition = startLeftWingPos + Vector3.left * 2f - Vector3.forward * 1f;
		Quaternion startLeftWingRotation = leftWingBottomLevel.localRotation;
		Quaternion endLeftWingRotation = Quaternion.identity;

		Vector3 startRightWingPos = rightWingBottomLevel.position;
		Vector3 endRightWingPosition = startRightWingPos + Vector3.right * 2f - Vector3.forward * 1f;
		Quaternion startRightWingRotation = rightWingBottomLevel.localRotation;
		Quaternion endRightWingRotation = Quaternion.identity;

		float alpha = 0f;

		while (alpha < 1f)
		{
			// The end heights follow the ground each frame, since the ground may still be moving.
			// Without a ground plane they stay at the start heights.
			if (groundPlane)
			{
				endHeadPosition.y = groundPlane.position.y;
				endTailPosition.y = groundPlane.position.y;
				endLeftWingPosition.y = groundPlane.position.y;
				endRightWingPosition.y = groundPlane.position.y;
			}


			if (DamageManager.instance.head)
			{
				headBottomLevel.position = Vector3.Lerp(startHeadPos, endHeadPosition, Mathf.SmoothStep(0, 1, alpha));
				headBottomLevel.localRotation = Quaternion.Lerp(startHeadRotation, endHeadRotation, Mathf.SmoothStep(0, 1, alpha));
			}

			if (DamageManager.instance.tail)
			{
				tailBottomLevel.position = Vector3.Lerp(startTailPos, endTailPosition, Mathf.SmoothStep(0, 1, alpha));
				tailBottomLevel.localRotation = Quaternion.Lerp(startTailRotation, endTailRotation, Mathf.SmoothStep(0, 1, alpha));
			}

			if (DamageManager.instance.leftWing)
			{
				leftWingBottomLevel.position = Vector3.Lerp(startLeftWingPos, endLeftWingPosition, Mathf.SmoothStep(0, 1, alpha));
				leftWingBottomLevel.localRotation = Quaternion.Lerp(startLeftWingRotation, endLeftWingRotation, Mathf.SmoothStep(0, 1, alpha));

				// Debris is spawned once per wing and parented to the named overwing object; if
				// scrapL is already set, for example from the Inspector, nothing is spawned.
				if (scrapL == null)
				{
					scrapL = ((GameObject)Instantiate(Resources.Load("Prefabs/Debris"))).GetComponent<Transform>();
					scrapL.parent = GameObject.Find("LeftOverwing1").transform;
					scrapL.localPosition = new Vector3(1, -0.5f, 1);
					scrapL.localRotation = Quaternion.Euler(0, 90, 0);
				}
			}

			if (DamageManager.instance.rightWing)
			{
				rightWingBottomLevel.position = Vector3.Lerp(startRightWingPos, endRightWingPosition, Mathf.SmoothStep(0, 1, alpha));
				rightWingBottomLevel.localRotation = Quaternion.Lerp(startRightWingRotation, endRightWingRotation, Mathf.SmoothStep(0, 1, alpha));


				if (scrapR == null)
				{
					scrapR = ((GameObject)Instantiate(Resources.Load("Prefabs/Debris"))).GetComponent<Transform>();
					scrapR.parent = GameObject.Find("RightOverwing2").transform;
					scrapR.localPosition = new Vector3(1, -0.5f, 1);
					scrapR.localRotation = Quaternion.Euler(0, 90, 0);
				}
			}


			alpha += Time.deltaTime / 3;
			yield return null;
		}

	}

	/// <summary>
	/// Starts the gear break, waits two seconds in total, then ends the run. Update halts from then
	/// on, while ApplyDamagesAnim keeps going until its three seconds are up.
	/// </summary>
	IEnumerator GearFailureAnim()
	{
		BreakGear();
		yield return new WaitForSeconds(0.5f);
		yield return new WaitForSeconds(1.5f);
		CompleteStop();
	}

	/// <summary>
	/// Update returns early from the next frame on, so the ground stays where it last was.
	/// </summary>
	void CompleteStop()
	{
		PlaneAnimator.simulationStarted = false;
		actualPhaseName = FlightPhaseType.PostImpact;
	}

	#endregion

}
