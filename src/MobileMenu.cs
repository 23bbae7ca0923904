using UnityEngine;
using System.Collections;

/// <summary>
/// One menu panel, known by its GameObject name. Opening it shows the panel and closing it hides
/// it.
/// </summary>
public class MobileMenu : MonoBehaviour {

	public bool IsOpen {
		set { gameObject.SetActive (value); }
	}
}
