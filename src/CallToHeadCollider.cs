using UnityEngine;

public class CallToHeadCollider : MonoBehaviour {

	public bool wasTriggeredByUser;

	// Use this for initialization
	void Start () {
		wasTriggeredByUser = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Sets the flag only when the entering collider carries a UserPassenger; it is never cleared
	/// again after Start.
	/// </summary>
	void OnTriggerEnter(Collider other){

		if (other.GetComponent<UserPassenger>())
			wasTriggeredByUser = true;
	}

}
