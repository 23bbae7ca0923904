using UnityEngine;

/// <summary>
/// The simulation of the level where the aircraft collides on the ground with another one.
/// </summary>
public class SMFor777Incursion : SimulationManagerForEvacGame {

	/// <summary>
	/// The debris that blocks a door; its Animator bool "Scrap" makes it fall.
	/// </summary>
	public GameObject scrap;
}
