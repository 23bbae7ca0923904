using UnityEngine;

public static class Utils {

	/// <summary>
	/// The distance between two points on the floor plane: height is left out.
	/// </summary>
	public static float FloorDistance (Vector3 a, Vector3 b) {
		float dx = a.x - b.x, dz = a.z - b.z;
		return (float)System.Math.Sqrt (dx * dx + dz * dz);
	}
}
