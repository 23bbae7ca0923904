using UnityEngine;
using System.Collections;

/// <summary>
/// The 3D backdrop behind the main menu, on the GameObject "Scene". Its own object stays active so
/// that it can still be found while the backdrop is hidden.
/// </summary>
public class MenuBackSceneManager : MonoBehaviour {

	public void Show () {
		foreach (Transform child in transform)
			child.gameObject.SetActive (true);
	}

	public void Hide () {
		foreach (Transform child in transform)
			child.gameObject.SetActive (false);
	}
}
