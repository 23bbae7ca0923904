using System;
using UnityEngine;

/// <summary>
/// A runtime status of a scene object that starts (active) or ends at a time of the simulation,
/// such as "slide deploying".
/// </summary>
public class ElevaidRuntimeEvent {

	public DateTime timeStamp;
	public GameObject source;
	public string eventName;
	public string extra;
	public bool active;

	public ElevaidRuntimeEvent (DateTime timeStamp, GameObject source, string eventName, string extra, bool active) {
		this.timeStamp = timeStamp;
		this.source = source;
		this.eventName = eventName;
		this.extra = extra;
		this.active = active;
	}
}
