using UnityEngine;

// Turns the camera toward its target each frame, at speed, while enabled (the opening fly-in).
public class CameraLookAt : MonoBehaviour
{
	public Transform target;
	public float speed = 4f;

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}

	void LateUpdate()
	{
		if (target)
		{
			Quaternion look = Quaternion.LookRotation(target.position - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, speed * Time.deltaTime);
		}
	}
}
