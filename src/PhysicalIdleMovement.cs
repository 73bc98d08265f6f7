using UnityEngine;

// Moves an idle enemy around until it is provoked: it walks ahead at half its chase speed and turns
// now and then. It pushes the rigidbody only while the enemy is idle and awake (not kinematic).
public class PhysicalIdleMovement : MonoBehaviour
{
	public float turnInterval = 4f;
	public float maxTurnAngle = 120f;

	private Enemy enemy;
	private Rigidbody body;
	private float speed;
	private bool isMoving;
	private bool canResume;

	void Awake()
	{
		enemy = GetComponent<Enemy>();
		body = GetComponent<Rigidbody>();
	}

	// An enemy that never started (an ambush enemy) stands still when it resumes.
	public void InitMovement(int speed)
	{
		this.speed = speed * 0.5f;
		canResume = true;
		isMoving = true;
		CancelInvoke("Turn");
		InvokeRepeating("Turn", turnInterval, turnInterval);
	}

	// canResume false keeps it still until the next InitMovement.
	public void StopMovement(bool canResume)
	{
		isMoving = false;
		this.canResume = canResume;
		if (!body.isKinematic)
		{
			body.velocity = new Vector3(0f, body.velocity.y, 0f);
		}
	}

	public void ResumeMovement()
	{
		if (canResume)
		{
			isMoving = true;
			// Out of sight the body was frozen whole; walking needs its position free.
			body.constraints = RigidbodyConstraints.FreezeRotation;
		}
	}

	void FixedUpdate()
	{
		if (!isMoving || body.isKinematic || !enemy.IsIdle())
		{
			return;
		}
		// The same units as Enemy's chase: speed times the step is the velocity.
		Vector3 velocity = transform.forward * speed * Time.deltaTime;
		velocity.y = body.velocity.y;
		body.velocity = velocity;
	}

	void Turn()
	{
		if (isMoving && enemy.IsIdle())
		{
			transform.Rotate(Vector3.up * Random.Range(-maxTurnAngle, maxTurnAngle));
		}
	}
}
