using UnityEngine;

/// <summary>
/// Flames: a cabin fire, a burning part of the aircraft, or the fire of a game-over scene. Cabin
/// flames light up once a fire source reaches them.
/// </summary>
public class Fire : GrowingEffect {

	protected override bool Reached () {
		return InsideSource<FireSource> ();
	}
}
