using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A leaf behaviour in which a person walks with their NavMeshAgent, from place to place, as
/// Walk lays out; it has completed once the walk is over. The agent stops when it ends.
/// </summary>
public abstract class WalkBehavior : MelmevelBehavior {

	protected NavMeshAgent agent;

	void Start () {
		completed = false;
		// An agent and an obstacle on one body would get in each other's way.
		GetComponent<NavMeshObstacle> ().enabled = false;
		agent = GetComponent<NavMeshAgent> ();
		agent.enabled = true;
		agent.speed = 1.2f;
		StartCoroutine (Run ());
	}

	protected abstract IEnumerator Walk ();

	IEnumerator Run () {
		yield return StartCoroutine (Walk ());
		completed = true;
	}

	protected IEnumerator WalkTo (Vector3 place) {
		agent.SetDestination (place);
		while (agent.remainingDistance > 0.01f) {
			yield return null;
		}
	}

	public override void SafelyDestroy () {
		agent.enabled = false;
		base.SafelyDestroy ();
	}
}
