using UnityEngine;

// Spins its object around the vertical axis, speed degrees a second.
public class Rotate : MonoBehaviour
{
	public float speed = 30f;

	void Update()
	{
		transform.Rotate(0, speed * Time.deltaTime, 0);
	}
}
