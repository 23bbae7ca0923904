using System;
using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// A person on board. A seated person is a child of their Seat's object. The cabin's front is +z
/// and its right +x, with the centreline at x = 0, so a seat block lies left of it, right of it or
/// across it. What the person does is one behaviour at a time, mainBehavior, its running component;
/// a composite one runs leaf behaviours in turn. currentLeafBehavior names the behaviour or the
/// leaf running; once mainBehavior has completed the person is Idle.
/// </summary>
public class Person : MonoBehaviour {

	public bool isSeated;
	public bool hasSeatBeltFastened;
	public bool isBracing;
	/// <summary>
	/// The head turns toward the user.
	/// </summary>
	public bool lookAtUser;
	public bool insideFlames;
	public bool insideSmoke;
	public Transform myTransform;
	public Seat initialSeat;
	/// <summary>
	/// The seat the person holds; null once they have left the seat block.
	/// </summary>
	public Seat currentSeat;
	/// <summary>
	/// The names of the exits the person knows cannot be used.
	/// </summary>
	public List<string> unusableExits = new List<string> ();
	public Queue<PersonBehaviorEventType> behaviorEventQueue = new Queue<PersonBehaviorEventType> ();
	public MelmevelBehavior mainBehavior;
	public PersonBehaviorType currentLeafBehavior;

	/// <summary>
	/// The aisle spots people are stepping into, so that two do not step into one.
	/// </summary>
	static readonly Dictionary<Person, Vector3> aisleLocks = new Dictionary<Person, Vector3> ();

	void Awake () {
		myTransform = transform;
		if (transform.parent != null) {
			initialSeat = transform.parent.GetComponent<Seat> ();
		}
		AssignSeat (initialSeat);
		isSeated = initialSeat != null;
		SetTrackBehavior (new PersonBehaviorType { Name = "Idle" });
	}

	protected virtual void Update () {
		if (mainBehavior.completed) {
			SetTrackBehavior (new PersonBehaviorType { Name = "Idle", HealthCondition = currentLeafBehavior.HealthCondition });
		}
	}

	/// <summary>
	/// Ends what the person is doing and starts the behaviour as mainBehavior.
	/// </summary>
	public void SetTrackBehavior (PersonBehaviorType behavior) {
		if (mainBehavior) {
			mainBehavior.SafelyDestroy ();
		}
		mainBehavior = StartBehavior (behavior);
	}

	/// <summary>
	/// Starts the behaviour, a copy of the one given, which currentLeafBehavior then names: its
	/// component, Name + "Behavior", or the plain MelmevelBehavior when it has none. A composite
	/// behaviour starts its leaves with it.
	/// </summary>
	public MelmevelBehavior StartBehavior (PersonBehaviorType behavior) {
		currentLeafBehavior = new PersonBehaviorType { Name = behavior.Name, Target = behavior.Target, HealthCondition = behavior.HealthCondition };
		Type type = Type.GetType (behavior.Name + "Behavior");
		MelmevelBehavior started = (MelmevelBehavior)gameObject.AddComponent (type != null && type.IsSubclassOf (typeof (MelmevelBehavior)) ? type : typeof (MelmevelBehavior));
		started.behaviorName = behavior.Name;
		started.target = behavior.Target;
		return started;
	}

	/// <summary>
	/// Knocked out at the impact: no later behaviour event reaches the person.
	/// </summary>
	public void ForceKoAtImpact () {
		behaviorEventQueue.Clear ();
		SetTrackBehavior (new PersonBehaviorType { Name = "IdleKO" });
	}

	public void ListenUnusableExits (List<string> exits) {
		foreach (string exit in exits) {
			if (!unusableExits.Contains (exit)) {
				unusableExits.Add (exit);
			}
		}
	}

	public Seat GetCurrentSeat () {
		return currentSeat;
	}

	/// <summary>
	/// Takes the seat, freeing the one held before, and becomes a child of it; null only frees the
	/// seat, and the person stays where they are.
	/// </summary>
	public void AssignSeat (Seat seat) {
		if (currentSeat != null) {
			currentSeat.free = true;
		}
		currentSeat = seat;
		if (seat != null) {
			seat.free = false;
			transform.parent = seat.transform;
		}
	}

	public Seat GetSeatOnRight () {
		return SeatBeside (1f);
	}

	public Seat GetSeatOnLeft () {
		return SeatBeside (-1f);
	}

	/// <summary>
	/// The nearest seat of the row and block on the side (1 right, -1 left), or null at the block's
	/// end.
	/// </summary>
	Seat SeatBeside (float side) {
		Seat nearest = null;
		foreach (Seat seat in BlockRow ()) {
			float offset = side * (seat.transform.position.x - currentSeat.transform.position.x);
			if (offset > 0 && (nearest == null || offset < side * (nearest.transform.position.x - currentSeat.transform.position.x))) {
				nearest = seat;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The seats of the current seat's row in its block: its siblings with the same row.
	/// </summary>
	List<Seat> BlockRow () {
		List<Seat> seats = new List<Seat> ();
		foreach (Transform t in currentSeat.transform.parent) {
			Seat seat = t.GetComponent<Seat> ();
			if (seat && seat.row == currentSeat.row) {
				seats.Add (seat);
			}
		}
		return seats;
	}

	/// <summary>
	/// On a seat of a block left of the centreline, whose aisle is on the right.
	/// </summary>
	public bool IsOnLeftSeat () {
		return BlockRow ().TrueForAll (s => s.transform.position.x < 0);
	}

	/// <summary>
	/// On a seat of a block across the centreline, in its right half.
	/// </summary>
	public bool IsOnCentralSeatCloserToRight () {
		List<Seat> row = BlockRow ();
		float left = float.MaxValue, right = float.MinValue;
		foreach (Seat seat in row) {
			left = Mathf.Min (left, seat.transform.position.x);
			right = Mathf.Max (right, seat.transform.position.x);
		}
		return left < 0 && right > 0 && currentSeat.transform.position.x > (left + right) / 2;
	}

	/// <summary>
	/// The spot of the aisle beside the seat, on the side the person steps out to.
	/// </summary>
	public Vector3 NearbyAisleSpot () {
		float side = IsOnLeftSeat () || IsOnCentralSeatCloserToRight () ? 1f : -1f;
		return currentSeat.transform.position + new Vector3 (side * 0.5f, 0f, 0f);
	}

	/// <summary>
	/// Nobody else is stepping into the aisle within a metre of the spot beside the seat.
	/// </summary>
	public bool IsNearbyAisleFree () {
		Vector3 spot = NearbyAisleSpot ();
		foreach (KeyValuePair<Person, Vector3> aisleLock in aisleLocks) {
			if (aisleLock.Key != this && aisleLock.Key && Utils.FloorDistance (aisleLock.Value, spot) < 1f) {
				return false;
			}
		}
		return true;
	}

	public void LockNearbyAisle () {
		aisleLocks [this] = NearbyAisleSpot ();
	}

	public void UnLockAisle () {
		aisleLocks.Remove (this);
	}
}
