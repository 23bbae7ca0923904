using UnityEngine;

/// <summary>
/// Pulls the tabs of the life vest the user wears (clip "InflateLifeVest"): it fills, its blend
/// shape going from flat (100) to 0.
/// </summary>
public class InflateLifeVestBehavior : SeatMoveBehavior {

	protected override void StartMove () {
		animator.SetTrigger ("InflateLifeVest");
	}

	protected override void EndMove () {
		transform.Find (TakeAndWearLifeVestBehavior.lifeVest).GetComponent<SkinnedMeshRenderer> ().SetBlendShapeWeight (0, 0f);
		((UserPassenger)person).hasInflatedLiveVest = true;
	}
}
