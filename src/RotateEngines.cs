/*
 * Spins the object about its parent's up axis at speed degrees per second of game time, starting
 * from its local rotation in Start.
 */
using UnityEngine;

public class RotateEngines : MonoBehaviour
{

	#region Variables

	public float speed = 1f;

	private Transform transform;

	private Quaternion startRotation;

	#endregion

	private void Start()
	{
		transform = GetComponent<Transform>();
		startRotation = transform.localRotation;
	}

	private void Update()
	{
		transform.localRotation = Quaternion.AngleAxis(-Time.time * speed, Vector3.up) * startRotation;
	}
}
