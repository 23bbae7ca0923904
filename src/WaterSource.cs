using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// A water inflow of the scenario, cloned from the scene's "Water_" template of its kind, with
/// the events of its track: from the time of its first event the water flows in, its intensity
/// growing to full over a few seconds of the scenario.
/// </summary>
public class WaterSource : MonoBehaviour {

	public WaterKindType kind;
	public float intensity;
	public Queue<WaterEventType> waterEventQueue;
	public WaterEventType currentWaterEvent;

	const float fullFlowSeconds = 5f;

	void Update () {
		if (waterEventQueue != null && waterEventQueue.Count > 0 && waterEventQueue.Peek ().TimeStamp <= SimulationManager.simulationManagerInstance.currentTime) {
			currentWaterEvent = waterEventQueue.Dequeue ();
		}
		if (currentWaterEvent != null) {
			intensity = Mathf.Min (intensity + Time.deltaTime * SimulationManager.simulationManagerInstance.simulationClockSpeed / fullFlowSeconds, 1f);
		}
	}
}
