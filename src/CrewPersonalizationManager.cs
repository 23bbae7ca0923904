using UnityEngine;

/// <summary>
/// Set on each crew model template: whether the model is a woman.
/// </summary>
public class CrewPersonalizationManager : MonoBehaviour {

	public bool female;
}
