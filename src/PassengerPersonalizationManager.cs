using UnityEngine;

/// <summary>
/// What a passenger model looks like: its quality, gender and age, which the scenario picks models
/// by, and its wounds, shown on every passenger while globalEnableHurt is on (after the impact,
/// unless the player chose the milder game).
/// </summary>
public class PassengerPersonalizationManager : MonoBehaviour {

	public static bool globalEnableHurt;

	/// <summary>A detailed model, which can talk.</summary>
	public bool highQuality;
	public bool female;
	public bool child;
	public GameObject[] wounds = new GameObject[0];

	bool hurtShown;

	void Start () {
		ShowHurt (globalEnableHurt);
	}

	void Update () {
		if (hurtShown != globalEnableHurt)
			ShowHurt (globalEnableHurt);
	}

	void ShowHurt (bool shown) {
		hurtShown = shown;
		foreach (GameObject wound in wounds)
			wound.SetActive (shown);
	}
}
