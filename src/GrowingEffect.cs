using UnityEngine;

/// <summary>
/// A fire or smoke effect whose children are its flames or clouds, out until it is set active or
/// the fire or smoke of the scenario reaches it. With slowActivationSeconds above 0 it is slowly
/// activated: it grows from nothing to its full size over that time, and slowActivation tells how
/// far it has grown (1 is full size).
/// </summary>
public abstract class GrowingEffect : MonoBehaviour {

	public float slowActivationSeconds;
	public float slowActivation;

	bool active;
	Vector3 fullScale;

	void Awake () {
		fullScale = transform.localScale;
		SetActive (false);
	}

	/// <summary>
	/// Lights the effect, or puts it out; lighting one that is already lit changes nothing.
	/// </summary>
	public void SetActive (bool active) {
		if (active && this.active)
			return;
		this.active = active;
		slowActivation = active && slowActivationSeconds <= 0f ? 1f : 0f;
		transform.localScale = fullScale * slowActivation;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild (i).gameObject.SetActive (active);
	}

	void Update () {
		if (!active && Reached ())
			SetActive (true);
		if (!active || slowActivation >= 1f)
			return;
		slowActivation = Mathf.Min (slowActivation + Time.deltaTime / slowActivationSeconds, 1f);
		transform.localScale = fullScale * slowActivation;
	}

	/// <summary>
	/// The scenario's fire or smoke has reached the effect.
	/// </summary>
	protected abstract bool Reached ();

	/// <summary>
	/// The effect stands inside the volume of a source of the kind, its collider's bounds.
	/// </summary>
	protected bool InsideSource<T> () where T : Component {
		foreach (T source in FindObjectsOfType<T> ())
			if (source.GetComponent<Collider> ().bounds.Contains (transform.position))
				return true;
		return false;
	}
}
