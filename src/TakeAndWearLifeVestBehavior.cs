using UnityEngine;

/// <summary>
/// Takes the life vest from under the seat and puts it on (clip "TakeAndWearLifeVest"): the user
/// then wears it flat, its blend shape at 100, until it is inflated.
/// </summary>
public class TakeAndWearLifeVestBehavior : SeatMoveBehavior {

	/// <summary>The vest on the user's body, a skinned mesh whose blend shape 0 flattens it.</summary>
	public const string lifeVest = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest";

	protected override void StartMove () {
		animator.SetTrigger ("TakeAndWearLifeVest");
	}

	protected override void EndMove () {
		Transform vest = transform.Find (lifeVest);
		vest.gameObject.SetActive (true);
		vest.GetComponent<SkinnedMeshRenderer> ().SetBlendShapeWeight (0, 100f);
		((UserPassenger)person).hasLifeVest = true;
	}
}
