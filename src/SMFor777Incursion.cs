using System.Collections;
using UnityEngine;
using Schemas;

/// <summary>
/// The simulation of the level where the aircraft collides on the ground with another one. The
/// clock starts at the collision. The other aircraft's scrap lies outside door 3L: opening it is
/// fatal (DebrisDoor), and the way out is by another exit. A bag kept in hand slows the way out
/// (KeepLuggage).
/// </summary>
public class SMFor777Incursion : SimulationManagerForEvacGame {

	/// <summary>
	/// The debris that blocks a door; its Animator bool "Scrap" makes it fall.
	/// </summary>
	public GameObject scrap;

	Door debrisDoor;
	float luggageTimer;

	protected override void Start () {
		base.Start ();
		EvacGameLogger.loggerInstance.levelName = "RunwayIncursion";
		EvacGameLogger.loggerInstance.levelNum = 3;
		debrisDoor = GameObject.Find ("3L").GetComponent<Door> ();
		StartCoroutine (FadeIn ());
	}

	IEnumerator FadeIn () {
		yield return new WaitForSeconds (1.5f);
		FadeInOut.instance.FadeIn (3f);
		evacGameUserControls.showGUI = true;
	}

	protected override void Update () {
		base.Update ();
		// A game over stops the clock, so each is raised once.
		if (simulationClockSpeed <= 0) {
			return;
		}
		if (debrisDoor.opening) {
			// The error manager does not rewind the user after DebrisDoor, so the user stops at the
			// door here, and stays inside as it closes.
			userPassenger.SetTrackBehavior (new PersonBehaviorType { Name = "Idle" });
			gameOverManager.openedDoor = debrisDoor;
			gameOverManager.GameOver (EvacGameErrorManager.FatalErrorCause.DebrisDoor);
			return;
		}
		luggageTimer = userPassenger.hasLuggage ? luggageTimer + Time.deltaTime : 0f;
		if (luggageTimer > 7) {
			luggageTimer = 0f;
			gameOverManager.GameOver (EvacGameErrorManager.FatalErrorCause.KeepLuggage);
		}
	}
}
