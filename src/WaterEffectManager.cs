using UnityEngine;

/// <summary>
/// Water coming into the cabin after a ditching: once the scenario clock reaches activationTime,
/// the water effect objects show and activated turns true for good.
/// </summary>
public class WaterEffectManager : MonoBehaviour {

	/// <summary>Seconds of scenario time at which the water comes in.</summary>
	public float activationTime = 100f;
	public GameObject[] effects = new GameObject[0];

	public bool activated { get; private set; }

	void Update () {
		SimulationManager simulation = SimulationManager.simulationManagerInstance;
		if (!activated && simulation.currentTime.Subtract (simulation.initialTime).TotalSeconds >= activationTime) {
			activated = true;
			foreach (GameObject effect in effects) {
				effect.SetActive (true);
			}
		}
	}
}
