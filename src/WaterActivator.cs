using UnityEngine;

/// <summary>
/// Once started, raises the water surface it sits on from its height then to maxLevel over
/// totalTime seconds.
/// </summary>
public class WaterActivator : MonoBehaviour {

	public float totalTime;

	/// <summary>
	/// World height of the surface at its highest.
	/// </summary>
	public float maxLevel;

	bool active;
	float startLevel;
	float elapsed;

	public void StartActivator () {
		active = true;
		startLevel = transform.position.y;
		elapsed = 0f;
	}

	void Update () {
		if (!active) {
			return;
		}
		elapsed += Time.deltaTime;
		Vector3 position = transform.position;
		position.y = Mathf.Lerp (startLevel, maxLevel, elapsed / totalTime);
		transform.position = position;
		active = elapsed < totalTime;
	}
}
