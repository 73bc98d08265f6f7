using UnityEngine;

// Moves its object to and fro along direction, distance units each way from where it started,
// while enabled (the arrow that points at something).
public class BackAndForth : MonoBehaviour
{
	public Vector3 direction = Vector3.up;
	public float distance = 1f;
	public float speed = 1f;

	Vector3 startPosition;
	float time;

	void Start()
	{
		startPosition = transform.localPosition;
	}

	void Update()
	{
		time += speed * Time.deltaTime;
		// A triangle wave between -1 and 1 with a period of 4 units of time, starting at 0.
		float phase = (time + 1f) % 4f;
		float offset = phase < 2f ? phase - 1f : 3f - phase;
		transform.localPosition = startPosition + direction * (offset * distance);
	}
}
