using System.Collections.Generic;
using UnityEngine;
using Schemas;

/// <summary>
/// A water inflow of the scenario, cloned from the scene's "Water_" template of its kind, with
/// the events of its track.
/// </summary>
public class WaterSource : MonoBehaviour {

	public WaterKindType kind;
	public float intensity;
	public Queue<WaterEventType> waterEventQueue;
	public WaterEventType currentWaterEvent;
}
