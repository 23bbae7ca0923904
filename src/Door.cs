using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using Schemas;

/// <summary>
/// An aircraft exit. Once it is told to open it swings open over openingSeconds, and then it is
/// open and its slide, if it has one, is asked to deploy. Its children are the places of the way
/// out: AislePlace inside it, OutsideRespawnPlace outside it, and InsideRespawnPlace where the user
/// comes back after opening it wrongly.
/// </summary>
public class Door : MonoBehaviour {

	public bool isFloorLevel;
	public bool isOnWings;
	/// <summary>The door opens normally; fire, debris or the scenario can make it unopenable.</summary>
	public bool openable = true;
	public bool isNearFire;
	public bool isNearDebris;
	/// <summary>Service carts stand in the way of the door: passengers who check it go elsewhere.</summary>
	public bool isBlockedByCarts;
	/// <summary>The door leaf.</summary>
	public GameObject doorModel;
	public float openingSeconds = 2f;
	/// <summary>The scenario's openable changes, in time order.</summary>
	public Queue<DoorStatusEventType> statusEventQueue;

	/// <summary>True while the door is being opened, until it is open.</summary>
	public bool opening;
	public bool open;

	float openedFor;

	/// <summary>
	/// Starts opening a floor-level door; a call while it opens, or once it is open, changes nothing.
	/// </summary>
	public void StartForcingOpenFloorLevel () {
		if (!open)
			opening = true;
	}

	/// <summary>
	/// Shuts a floor-level door at once, as it was before it was opened.
	/// </summary>
	public void StartClosingFloorLevel () {
		opening = false;
		open = false;
		openedFor = 0f;
	}

	void Update () {
		if (!opening)
			return;
		openedFor += Time.deltaTime;
		if (openedFor >= openingSeconds) {
			opening = false;
			open = true;
			// An overwing hatch is thrown out: it falls free and people go round it.
			if (!isFloorLevel) {
				doorModel.AddComponent<Rigidbody> ();
				doorModel.AddComponent<NavMeshObstacle> ();
			}
			Slide slide = GetComponent<Slide> ();
			if (slide) {
				slide.deployingRequested = true;
				SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent (slide.slideGameObject, "waiting to deploy slide", "", true);
			}
		}
	}
}
