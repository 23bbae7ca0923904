using UnityEngine;
using System;

/// <summary>
/// Something logged during a level run: when and where the user was.
/// </summary>
public abstract class EvacGameLogEvent {

	public DateTime time;
	public Vector3 position;

	protected EvacGameLogEvent (DateTime time, Vector3 position) {
		this.time = time;
		this.position = position;
	}

	public override string ToString () {
		return time.ToString ("HH:mm:ss") + " " + position;
	}
}
