using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: while Intensity is above 0, each frame moves the camera off its
/// rest place by a random offset that grows with Intensity; at 0 the camera stays at rest.
/// </summary>
public class ShakeCamera : MonoBehaviour {

	public static ShakeCamera instance;

	/// <summary>Strength of the shake, 0 for none.</summary>
	public float Intensity;
	/// <summary>Largest offset on each axis, in metres, at Intensity 1.</summary>
	public float amplitude = 0.1f;

	Vector3 restPosition;

	void Awake () {
		instance = this;
		restPosition = transform.localPosition;
	}

	void LateUpdate () {
		float reach = Intensity * amplitude;
		transform.localPosition = restPosition + new Vector3 (Random.Range (-reach, reach), Random.Range (-reach, reach), Random.Range (-reach, reach));
	}
}
