using UnityEngine;
using System;

/// <summary>
/// An action the user took: when, where, which action and at what target ("" when none).
/// </summary>
public class EvacGameActionLogEvent {

	public DateTime time;
	public Vector3 position;
	public string behaviorName;
	public string target;

	public EvacGameActionLogEvent (DateTime time, Vector3 position, string behaviorName, string target) {
		this.time = time;
		this.position = position;
		this.behaviorName = behaviorName;
		this.target = target;
	}

	public override string ToString () {
		return time.ToString ("HH:mm:ss") + " " + position + " " + behaviorName + (target == string.Empty ? string.Empty : " " + target);
	}
}
