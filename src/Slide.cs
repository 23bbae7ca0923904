/*
 * Deploys an evacuation slide and hands out its raft seats. Start builds seat components from the
 * children of a "Seats" transform and puts them in order. Update starts the DeploySlide coroutine
 * once deploying is requested and allowed. After the coroutine marks the slide deployed, Update
 * tilts the slide toward the terrain each frame, using the width and height the coroutine
 * recorded. The seat query methods read the sorted array, so earlier rows are found first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;
using System;

public class Slide : MonoBehaviour
{
	const float slideHeight = 0.5f;

	public Queue<SlideStatusEventType> statusEventQueue;

	public bool deployable = false;
	public bool deployingRequested = false;
	public bool deployed = false;
	public bool free = true;

	public GameObject slideGameObject;

	bool completeAfterAnimation = false;
	private Animator slideAnimator;

	private GameObject slideCollider;

	private RaftSeat[] seatPlaces;
	/// <summary>
	/// Guards Update so the deploy coroutine and its runtime events start only once.
	/// </summary>
	private bool isDeploying = false;

	private AudioSource myAudioSource;

	private float slideWidth;
	private float slideY;

	/// <summary>
	/// Tilt angle in radians already applied to the slide; Update rotates only by the difference to
	/// the new target.
	/// </summary>
	private float prevAlphaX = 0;

	private Transform terrain;

	private bool isOnWings = false;


	void Start ()
	{
		myAudioSource = GetComponent<AudioSource> ();

		deployable = false;
		deployed = false;
		deployingRequested = false;
		free = true;
		// Overwing slides are on the wings by name; other exits copy the flag from their Door
		// component.
		if (name.Contains ("Overwing")) {
			isOnWings = true;
		} else {
			isOnWings = this.GetComponent<Door> ().isOnWings;
		}

		prevAlphaX = 0;

		// set attributes if it has a slide
		if (slideGameObject) {
			slideAnimator = slideGameObject.GetComponent<Animator> ();
			slideCollider = slideGameObject.transform.Find ("SlideCollider").gameObject;

			Transform seats = slideGameObject.transform.Find ("Seats");
			if (seats) {
				seatPlaces = new RaftSeat[seats.childCount];
				for (int s = 0; s < seatPlaces.Length; s++) {
					Transform mySeat = seats.GetChild (s);
					seatPlaces [s] = mySeat.gameObject.AddComponent<RaftSeat> ();
					seatPlaces [s].myGameObject = mySeat.gameObject;
					// Seat names hold the row in the first two characters and the column letter in
					// the third, so "03B" gives row 3, column B.
					seatPlaces [s].row = int.Parse (mySeat.name.Substring (0, 2));
					seatPlaces [s].column = (SeatColumnType)Enum.Parse (typeof(SeatColumnType), mySeat.name.Substring (2, 1));
					seatPlaces [s].free = true;
					seatPlaces [s].occupiedByUser = false;
				}
				SortSeats ();
			}
		}
	}

	/// <summary>
	/// Reorders seats row by row from row 1 and, within a row, by the column's enum value, then
	/// writes the result back into the same array.
	/// </summary>
	void SortSeats ()
	{
		int maxRow = -1;
		int maxColumn = -1;
		RaftSeat[] sortedSeats = new RaftSeat[seatPlaces.Length];

		// find biggest column and row
		for (int s = 0; s < seatPlaces.Length; s++) {
			if (seatPlaces [s].row > maxRow)
				maxRow = seatPlaces [s].row;
			if ((int)seatPlaces [s].column > maxColumn)
				maxColumn = (int)seatPlaces [s].column;
		}

		// fill from row 1, column A to max row and max column
		int currentSeat = 0;
		for (int r = 1; r <= maxRow; r++) {
			for (int c = 0; c <= maxColumn; c++) {
				for (int s = 0; s < seatPlaces.Length; s++) {
					if (seatPlaces [s].row == r && (int)seatPlaces [s].column == c) {
						sortedSeats [currentSeat] = seatPlaces [s];
						currentSeat++;
					}
				}
			}
		}

		// return to original array
		sortedSeats.CopyTo (seatPlaces, 0);

	}

	void Update ()
	{
		
		if (slideAnimator) {
			if (deployed) {
				if (!terrain) {
					terrain = GameObject.Find ("TerrainAttachedObjects").transform;
				}
				// With slideY 3, terrain at 0.5 and width 4, the offset is 2 and alphaX is
				// asin(0.5), about 0.524 rad.
				float offset = slideY - slideHeight - terrain.transform.position.y;

				float alphaX = Mathf.Asin (offset / slideWidth);
				float deltaAlphaX = alphaX - prevAlphaX;
				if (deltaAlphaX > 0.0001f || deltaAlphaX < -0.0001f) {
					// Increases are capped at 0.005 rad (about 0.29 degrees) per frame, so the
					// slide swings down gradually; the band above skips tiny changes.
					deltaAlphaX = Mathf.Min (deltaAlphaX, 0.005f);

					// Rotate by deltaAlpha degrees
					slideGameObject.transform.Rotate (new Vector3 (1, 0, 0), deltaAlphaX * 180 / Mathf.PI, Space.Self);
					prevAlphaX += deltaAlphaX;
				}
			} else if (deployingRequested && deployable && !isDeploying) {
				isDeploying = true;
				// On water the raft barriers are shown; on land the slide's own collider is
				// enabled instead.
				if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
					Transform barriers = transform.Find ("RaftBarriers");
					if (barriers) {
						barriers.gameObject.SetActive (true);
					}
				} else {
					slideGameObject.GetComponent<Collider> ().enabled = true;
				}

				SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent (slideGameObject, "waiting to deploy slide", "", false);
				SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent (slideGameObject, "slide deploying", "", true);

				StartCoroutine (DeploySlide ());

			}
		}
	}

	IEnumerator DeploySlide ()
	{

		// Wing exits first play a pre-deployment animation and sound, then wait 1.5 seconds before
		// the main slide animation.
		if (isOnWings) {
			Transform slidePre;
			if (name.EndsWith ("L") || name.Contains ("Left")) {
				slidePre = transform.FindChild ("SlidePreLeft");
			} else {
				slidePre = transform.FindChild ("SlidePreRight");
			}

			if (slidePre) {
				slidePre.GetComponent<Renderer> ().enabled = true;
				slidePre.GetComponent<Animator> ().SetTrigger ("StartDeploy");
				if (myAudioSource) {
                    myAudioSource.loop = false;
                    myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/SlideDeployment");
					myAudioSource.Play ();
				}
				yield return new WaitForSeconds (1.5f);
			}
		}  
			
		slideAnimator.SetTrigger ("StartDeploy");
		if (myAudioSource) {
            myAudioSource.loop = false;
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/SlideDeployment");
			myAudioSource.Play ();
		}
		// Polls every 0.2 seconds until the animator's base layer reaches the fully deployed
		// state.
		while (!slideAnimator.GetCurrentAnimatorStateInfo (0).IsName ("SlideFullyDeployed")) {
			yield return new WaitForSeconds (0.2f);
		}
		
		deployed = true;

		// Enable collider after deployment
		if (slideCollider) {
			slideCollider.SetActive (true);
		}
		// These values feed the tilt calculation in Update, which starts running now that deployed
		// is true.
		slideWidth = slideGameObject.GetComponent<Renderer> ().bounds.size.x;
		slideY = slideGameObject.transform.position.y;

		SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent (slideGameObject, "slide deploying", "", false);
	}

	/// <summary>
	/// Returns the first free seat in sorted order; seats marked occupiedByUser are skipped unless
	/// the caller is the user. Does not lock the seat.
	/// </summary>
	public RaftSeat GetFirstFreeSeat (bool isUser)
	{
		if (seatPlaces != null) {
			for (int s = 0; s < seatPlaces.Length; s++) {
				if (seatPlaces [s].free) {
					if (!seatPlaces [s].occupiedByUser || isUser) {
						return seatPlaces [s];
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Picks the free seat nearest by floor distance, marks it taken and makes its collider solid;
	/// on a tie the earlier seat wins because the comparison is strict.
	/// </summary>
	public RaftSeat GetAndLockCloserFreeSeat (Vector3 position)
	{
		float closerDistance = float.MaxValue;
		int closerIndex = -1;

		if (seatPlaces != null) {
			for (int s = 0; s < seatPlaces.Length; s++) {
				if (seatPlaces [s].free && Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position) < closerDistance) {
					closerIndex = s;
					closerDistance = Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position);
				}
			}

			if (closerIndex >= 0) {
				seatPlaces [closerIndex].GetComponent<Collider> ().isTrigger = false;
				seatPlaces [closerIndex].free = false;
				return seatPlaces [closerIndex];
			}
		}
		return null;

	}

	/// <summary>
	/// Same search as GetAndLockCloserFreeSeat, but the seat is left unchanged.
	/// </summary>
	public RaftSeat GetCloserFreeSeat (Vector3 position)
	{
		float closerDistance = float.MaxValue;
		int closerIndex = -1;

		if (seatPlaces != null) {
			for (int s = 0; s < seatPlaces.Length; s++) {
				if (seatPlaces [s].free && Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position) < closerDistance) {
					closerIndex = s;
					closerDistance = Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position);
				}
			}

			if (closerIndex >= 0) {
				return seatPlaces [closerIndex];
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the nearest seat of any status and reports whether that seat is free, so the result is
	/// false when only a farther seat is free.
	/// </summary>
	public bool IsCloserSeatFree (Vector3 position)
	{

		float closerDistance = float.MaxValue;
		int closerIndex = -1;


		if (seatPlaces != null) {

			for (int s = 0; s < seatPlaces.Length; s++) {
				if (Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position) < closerDistance) {
					closerIndex = s;
					closerDistance = Utils.FloorDistance (position, seatPlaces [s].myGameObject.transform.position);
				}
			}
			return (closerIndex >= 0) && (seatPlaces [closerIndex].free);
		}
		return false;

	}


}
