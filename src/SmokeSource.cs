/*
 * Each frame clamps density to the 0–1 range and copies size into the object's local scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schemas;

public class SmokeSource : MonoBehaviour {

	public Queue<SmokeEventType> smokeEventQueue;
	public SmokeEventType currentSmokeEvent;

	public float density;
	public Vector3 size;

	void Awake() {
	}

	// Update is called once per frame
	void Update () {
		density = Mathf.Clamp01(density);
		transform.localScale = size;
	}
}
