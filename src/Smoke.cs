using UnityEngine;

/// <summary>
/// Smoke clouds in the cabin or over a burning part of the aircraft. Cabin clouds gather once a
/// smoke source reaches them.
/// </summary>
public class Smoke : GrowingEffect {

	protected override bool Reached () {
		return InsideSource<SmokeSource> ();
	}
}
