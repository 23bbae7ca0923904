using UnityEngine;

/// <summary>
/// Which aircraft parts break off at impact; PlaneAnimator reads these to animate the breaks.
/// </summary>
public class DamageManager : MonoBehaviour {

	public static DamageManager instance;

	public bool head;
	public bool tail;
	public bool leftWing;
	public bool rightWing;

	void Awake () {
		instance = this;
	}

	public bool HaveDamages () {
		return head || tail || leftWing || rightWing;
	}

	/// <summary>
	/// Marks the part as broken off. Engines have no break of their own and change nothing.
	/// </summary>
	public void SetDamage (ElevgenAircraftComponentType component) {
		switch (component) {
		case ElevgenAircraftComponentType.Head:
			head = true;
			break;
		case ElevgenAircraftComponentType.Tail:
			tail = true;
			break;
		case ElevgenAircraftComponentType.LeftWing:
			leftWing = true;
			break;
		case ElevgenAircraftComponentType.RightWing:
			rightWing = true;
			break;
		}
	}
}
