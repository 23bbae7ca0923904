using UnityEngine;

/// <summary>
/// The underwater look of the camera it is added to: from then on the scene's fog turns
/// blue-green and closes in to a few metres.
/// </summary>
public class UnderWater : MonoBehaviour {

	void Start () {
		RenderSettings.fogColor = new Color (0.1f, 0.3f, 0.35f, 1f);
		RenderSettings.fogEndDistance = 3f;
	}
}
