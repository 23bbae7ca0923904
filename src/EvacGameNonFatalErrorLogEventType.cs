using UnityEngine;
using System;

/// <summary>
/// A non-fatal error of the user, a mistake that only cost time, and its cause.
/// </summary>
public class EvacGameNonFatalErrorLogEventType : EvacGameLogEvent {

	public EvacGameErrorManager.NonFatalErrorCause cause;

	public EvacGameNonFatalErrorLogEventType (DateTime time, Vector3 position, EvacGameErrorManager.NonFatalErrorCause cause) : base (time, position) {
		this.cause = cause;
	}

	public override string ToString () {
		return base.ToString () + " NonFatalError " + cause;
	}
}
