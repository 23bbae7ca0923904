using UnityEngine;

/// <summary>
/// Water rising in front of the user as they drown: Play lifts the water from where it is by
/// upValue metres over riseSeconds, Reset puts it back down where it started.
/// </summary>
public class DrownEffect : MonoBehaviour {

	public static DrownEffect instance;

	/// <summary>How many metres the water rises.</summary>
	public float upValue;
	public float riseSeconds = 3f;

	bool playing;
	float playTime;
	Vector3 startPosition;

	void Awake () {
		instance = this;
	}

	void Update () {
		if (playing) {
			playTime += Time.deltaTime;
			transform.position = startPosition + Vector3.up * (upValue * Mathf.Clamp01 (playTime / riseSeconds));
		}
	}

	public void Play () {
		startPosition = transform.position;
		playTime = 0f;
		playing = true;
	}

	public void Reset () {
		if (playing) {
			playing = false;
			transform.position = startPosition;
		}
	}
}
