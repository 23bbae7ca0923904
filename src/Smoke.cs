using UnityEngine;

/// <summary>
/// Smoke clouds in the cabin or over a burning part of the aircraft.
/// </summary>
public class Smoke : GrowingEffect {
}
