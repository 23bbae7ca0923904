using UnityEngine;
using System;

/// <summary>
/// A fatal error of the user: the death that sent the run back in time, and its cause.
/// </summary>
public class EvacGameFatalErrorLogEvent : EvacGameLogEvent {

	public EvacGameErrorManager.FatalErrorCause cause;

	public EvacGameFatalErrorLogEvent (DateTime time, Vector3 position, EvacGameErrorManager.FatalErrorCause cause) : base (time, position) {
		this.cause = cause;
	}

	public override string ToString () {
		return base.ToString () + " FatalError " + cause;
	}
}
