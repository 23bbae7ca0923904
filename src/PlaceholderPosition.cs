/*
 * Wraps a scene GameObject as an ElevaidPosition, taken directly, found by name, or found by the
 * name in a schema type. Its position, rotation and transform are read live on each call, so
 * moving the object moves the reported position.
 */
using UnityEngine;

public class PlaceholderPosition : ElevaidPosition
{
	#region Constructors

	public PlaceholderPosition(GameObject placeholderGameObject)
	{
		this.placeholderGameObject = placeholderGameObject;
	}

	public PlaceholderPosition(string placeholderName)
	{
		// GameObject.Find returns null when no active object has this name, and each getter would
		// then fail.
		this.placeholderGameObject = GameObject.Find(placeholderName);
	}

	public PlaceholderPosition(Schemas.PlaceholderPositionType placeholderPositionType)
	{
		this.placeholderGameObject = GameObject.Find(placeholderPositionType.PlaceholderName);
	}

	#endregion

	#region Methods

	public override Vector3 GetCoordinates()
	{
		return placeholderGameObject.transform.position;
	}

	public Quaternion GetRotation()
	{
		return placeholderGameObject.transform.rotation;
	}

	public Transform GetTransform()
	{
		return placeholderGameObject.transform;
	}

	#endregion

	#region Private Variables

	GameObject placeholderGameObject;

	#endregion
}
