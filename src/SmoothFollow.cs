using UnityEngine;

// Keeps its object at offset from target every frame, facing lookAtTransform when there is one.
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public Transform lookAtTransform;
	public Vector3 offset;

	void LateUpdate()
	{
		if (target)
		{
			transform.position = target.position + offset;
		}
		if (lookAtTransform && lookAtTransform.position != transform.position)
		{
			transform.LookAt(lookAtTransform);
		}
	}
}
