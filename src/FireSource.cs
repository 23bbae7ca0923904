using UnityEngine;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// A fire's volume, driven by its scenario events: its size is applied to the scale every frame,
/// so its collider's bounds are where the fire burns.
/// </summary>
public class FireSource : MonoBehaviour {

	public Queue<FireEventType> fireEventQueue;
	public FireEventType currentFireEvent;

	public Vector3 size;

	void Update () {
		transform.localScale = size;
	}
}
