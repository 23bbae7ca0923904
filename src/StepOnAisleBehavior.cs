using UnityEngine;
using System.Collections;
using UnityEngine.AI;

/// <summary>
/// Moves a person from the seat block into the aisle, facing front or back per target, once the
/// aisle next to them is clear.
/// </summary>
public class StepOnAisleBehavior : MelmevelBehavior {

	private bool completeAfterMoving;
	Person person;
	private bool freeAisleLock;
//  Animation v2.0
	private Animator myAnimator;
	private string direction;
	private int directionMultiplier;

	private string animationName;

    private NavMeshObstacle navMeshObstacle;
    private GameObject myCube;

	private float adjustmentTime;
    private Vector3 startPosition;
    private Quaternion startRotation;
	private UserControls      myUserControls;
	private bool isStartingToMove;
	public string debugString;

	float warnTimer = 0;
	const float warnMaxTime = .5f;

	// Use this for initialization
	void Start () {
		completed = false;
		completeAfterMoving = false;
		freeAisleLock = false;
		isStartingToMove = false;

        navMeshObstacle = GetComponent<NavMeshObstacle>();

        person = GetComponent<Person>();

		if (person is UserPassenger)
		{
            myUserControls = GetComponent<UserControls>();
            if (myUserControls.enabled)
            {
                myUserControls.DisableInteraction(false);
            }
        }

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true ;
		
		// Left seats and central seats nearer the right step right; all others step left, and the
		// multiplier flips ray and cube offsets.
		if (person.IsOnLeftSeat() || person.IsOnCentralSeatCloserToRight()) {
			direction = "Right";
			directionMultiplier = 1;
        } else {
            direction = "Left";
			directionMultiplier = -1;
        }

        if (target == "Backward")
        {
			animationName = "StepOn" + direction + "AisleBackFacing";
		} else
        {
			animationName = "StepOn" + direction + "AisleFrontFacing";
        }
		startPosition = transform.position;
        startRotation = transform.rotation;
        adjustmentTime = 0;

	}
	
	// Update is called once per frame
	void Update () {
		// isStartingToMove blocks rechecks until the coroutine has reached the step clip.
		if (!isStartingToMove){
			if (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName (animationName) && !myAnimator.IsInTransition(0))
			{
				if (completeAfterMoving)
				{
					if (person is UserPassenger && myUserControls.enabled)
					{
						myUserControls.EnableInteraction();
					}
					Destroy (myCube);
					person.UnLockAisle ();
					freeAisleLock = false;
					completed = true;
				}
				else
				{
					UserPassenger userPerson = person as UserPassenger;
					// An active user steps out without the clear-aisle check, so the player is
					// never held by it.
					if (userPerson && !userPerson.passiveMode)
					{
						StartMoving ();
					}
					else if (person.IsNearbyAisleFree())
                    {
						// Additional aisle checking with raycasts to possible moving positions
						// Layer masks to collide with passengers and player
						int layerMaskPassenger = 1 << LayerMask.NameToLayer ("Person");
						int layerMaskPlayer = 1 << LayerMask.NameToLayer ("Player");
						int finalLayerMask = layerMaskPassenger | layerMaskPlayer;
						// Send rays to side, up, center, down in the moving direction
						if (!Physics.Raycast (transform.position + new Vector3 (0, 0.8f, 0.35f), directionMultiplier * transform.right, 0.65f, finalLayerMask)
						    && !Physics.Raycast (transform.position + new Vector3 (0, 0.8f, 0f), directionMultiplier * transform.right, 0.65f, finalLayerMask)
						    && !Physics.Raycast (transform.position + new Vector3 (0, 0.8f, -0.35f), directionMultiplier * transform.right, 0.65f, finalLayerMask)
						    && !Physics.Raycast (transform.position + new Vector3 (0, 0.8f, -0.7f), directionMultiplier * transform.right, 0.65f, finalLayerMask)) {
							this.debugString = "start moving";
							StartMoving();
						}
						else{
							this.debugString = "stop by ray";
							// A new fidget is drawn each blocked frame.
							SetIdleVariant();
							AdjustPositionAndRotationOnSeat();
							if (// If a passenger encounters another (which is an idle one) passenger, that has found an unusable exit,
							    // they also start their guide simulation
							    SimulationManager.simulationManagerInstance is SimulationManagerForMG && person.unusableExits.Count > 0)
							{
								WarnPersonNearbyAboutUnusableExits();
							}
						}
					}
					else
					{
						this.debugString = "stop by aisle";
						SetIdleVariant();
						AdjustPositionAndRotationOnSeat();
						if (// If a passenger encounters another (which is an idle one) passenger, that has found an unusable exit,
						    // they also start their guide simulation
						    SimulationManager.simulationManagerInstance is SimulationManagerForMG && person.unusableExits.Count > 0)
						{
							WarnPersonNearbyAboutUnusableExits();
						}
					}
		        }
			}
		}
	}

	private void WarnPersonNearbyAboutUnusableExits()
	{
		// Nearby people are warned at most about every half second, since OverlapSphere runs each
		// time.
		if (warnTimer > warnMaxTime)
		{
			warnTimer = 0;
			// A 1 m sphere at chest height reaches only immediate neighbours; the person's own
			// collider is found too.
			Collider[] nearbyColliders = Physics.OverlapSphere (transform.position + new Vector3(0,1,0), 1);
			foreach (Collider collider in nearbyColliders)
			{
				Person person = collider.GetComponent<Person> ();
				if (person)
				{
					person.ListenUnusableExits(this.person.unusableExits);
				}
			}
		} else {
			warnTimer += Time.deltaTime;
		}
	}

	private void SetIdleVariant() {
		int idle = UnityEngine.Random.Range (0, 100);
		if (idle < 20) {
			myAnimator.SetInteger ("IdleVariant", 1);
		} else if (idle < 35) {
			myAnimator.SetInteger ("IdleVariant", 2);
		} else if (idle < 50) {
			myAnimator.SetInteger ("IdleVariant", 3);
		} else {
			myAnimator.SetInteger ("IdleVariant", -1);
		}
	}

	private void AdjustPositionAndRotationOnSeat() {
		// Unlike side-stepping the settle runs at a fixed rate and reaches the seat after 1 s.
		this.adjustmentTime += Time.deltaTime;
		transform.position = Vector3.Lerp(startPosition, person.GetCurrentSeat().gameObject.transform.position, this.adjustmentTime);
		transform.rotation = Quaternion.Lerp(startRotation, person.GetCurrentSeat().gameObject.transform.rotation, this.adjustmentTime);
	}

	private void StartMoving() {
		isStartingToMove = true;
		freeAisleLock = true;
		// The aisle is locked before the animation so two neighbours cannot step into the same
		// spot.
		person.LockNearbyAisle ();
		// Cube to center the animations
		GameObject cube = GameObject.Find ("StepCube");
		// The marker sits half a metre toward the aisle and 1 m up; it is destroyed on completion
		// or cancel.
		myCube = Instantiate(cube, transform.position + new Vector3(directionMultiplier * .5f, 1, 0), Quaternion.identity);
		myCube.transform.parent = cube.transform.parent;
		// The obstacle keeps aisle walkers from routing through the space being stepped into.
		navMeshObstacle.enabled = true;
		if (target == "Backward") {
			myAnimator.SetBool ("Backwards", true);
		} else {
			myAnimator.SetBool ("Backwards", false);
		}
		myAnimator.SetInteger ("IdleVariant", 0);
		StartCoroutine (StartAnimation ());
	}

	IEnumerator StartAnimation(){
		// A person already off the seat block skips waiting for the still idle pose.
		while (!myAnimator.GetCurrentAnimatorStateInfo (0).IsName ("IdleOnSeatBlockStill") && myAnimator.GetBool ("OnSeatBlock")) {
			yield return null;
		}
		myAnimator.SetBool ("OnSeatBlock", false);
		myAnimator.SetTrigger ("SideStep" + direction);
		while (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName)) {
			yield return null;
		}
		isStartingToMove = false;
		// The seat is released only once the step clip runs, so the seat stays held until then.
		person.AssignSeat(null);
		completeAfterMoving = true;
		myAnimator.SetInteger ("IdleVariant", 0);
	}

	public override void SafelyDestroy()
	{
		myAnimator.SetInteger ("IdleVariant", 0);
		// The aisle lock and marker exist only after StartMoving, so cleanup is limited to that
		// case.
		if (freeAisleLock) {
			if (!completeAfterMoving) {
			//Only in case that the animation is not complete, 
			//the flag OnSeatBlock of the animator is set to false and 
			//the current seat is set to null
			//in case that this move animation is cancelled and
			//the person has to move again for some reason
			//The animation won't get messed up by relocating
			myAnimator.SetBool ("OnSeatBlock", false);
				person.AssignSeat (null);
		}
		Destroy (myCube);
		person.UnLockAisle ();
		}
		if (!completed && person is UserPassenger && myUserControls.enabled)
		{
			myUserControls.EnableInteraction();
		}
		base.SafelyDestroy();
	}
}
