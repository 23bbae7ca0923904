using UnityEngine;

public static class Utils {

	/// <summary>
	/// The distance between two points on the floor plane: height is left out.
	/// </summary>
	public static float FloorDistance (Vector3 a, Vector3 b) {
		float dx = a.x - b.x, dz = a.z - b.z;
		return (float)System.Math.Sqrt (dx * dx + dz * dz);
	}

	/// <summary>
	/// The turn on the floor, in degrees within (-180, 180], from the heading of one rotation to
	/// the heading of another; a positive angle turns the way transform.Rotate (0, angle, 0) does.
	/// </summary>
	public static float FloorAngle (Quaternion from, Quaternion to) {
		float angle = (to.eulerAngles.y - from.eulerAngles.y) % 360f;
		if (angle > 180f)
			angle -= 360f;
		else if (angle <= -180f)
			angle += 360f;
		return angle;
	}

	/// <summary>
	/// Hides every renderer of a level-of-detail group, at all its levels, so that the group
	/// can then be switched off without its levels showing all at once.
	/// </summary>
	public static void DisableLODGroup (LODGroup group) {
		ShowRenderers (group.transform, false);
	}

	/// <summary>
	/// Shows the renderers of a level-of-detail group again, before the group is switched back on.
	/// </summary>
	public static void EnableLODGroup (LODGroup group) {
		ShowRenderers (group.transform, true);
	}

	static void ShowRenderers (Transform t, bool shown) {
		Renderer renderer = t.GetComponent<Renderer> ();
		if (renderer)
			renderer.enabled = shown;
		for (int i = 0; i < t.childCount; i++)
			ShowRenderers (t.GetChild (i), shown);
	}
}
