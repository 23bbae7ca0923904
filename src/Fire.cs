using UnityEngine;

/// <summary>
/// Flames: a cabin fire, a burning part of the aircraft, or the fire of a game-over scene.
/// </summary>
public class Fire : GrowingEffect {
}
