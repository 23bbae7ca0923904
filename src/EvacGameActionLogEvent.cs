using UnityEngine;
using System;

/// <summary>
/// An action the user took: when, where, which action and at what target ("" when none).
/// </summary>
public class EvacGameActionLogEvent : EvacGameLogEvent {

	public string behaviorName;
	public string target;

	public EvacGameActionLogEvent (DateTime time, Vector3 position, string behaviorName, string target) : base (time, position) {
		this.behaviorName = behaviorName;
		this.target = target;
	}

	public override string ToString () {
		return base.ToString () + " " + behaviorName + (target == string.Empty ? string.Empty : " " + target);
	}
}
