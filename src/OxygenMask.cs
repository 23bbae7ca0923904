using UnityEngine;

/// <summary>
/// An oxygen mask dropped from the ceiling. It is not free while someone wears it; once CanDetach
/// is called, after the landing, its wearer can pull it off and leave it behind.
/// </summary>
public class OxygenMask : MonoBehaviour {

	public bool free = true;
	public bool detachable;

	public void CanDetach () {
		detachable = true;
	}
}
