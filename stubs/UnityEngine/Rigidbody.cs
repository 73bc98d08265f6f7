// Stand-in for the Unity engine: Rigidbody, RigidbodyConstraints, ForceMode. Plain: each physics step
// pulls the body down by gravity, moves it by its velocity and stops it on static colliders (see
// Physics.Step), where friction slows it; no bounce or rotation from contacts.
namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		// Radians per second around each world axis.
		public Vector3 angularVelocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public float drag;
		public float mass = 1f;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		bool Frozen(RigidbodyConstraints c)
		{
			return (constraints & c) != 0;
		}

		// One physics step: drag slows the body, frozen axes neither move nor keep speed.
		internal void Move(float dt)
		{
			if (isKinematic)
				return;
			if (useGravity)
				velocity += new Vector3(0f, -9.81f, 0f) * dt;
			if (drag > 0f)
				velocity = velocity * System.Math.Max(0f, 1f - drag * dt);
			velocity = new Vector3(
				Frozen(RigidbodyConstraints.FreezePositionX) ? 0f : velocity.x,
				Frozen(RigidbodyConstraints.FreezePositionY) ? 0f : velocity.y,
				Frozen(RigidbodyConstraints.FreezePositionZ) ? 0f : velocity.z);
			angularVelocity = new Vector3(
				Frozen(RigidbodyConstraints.FreezeRotationX) ? 0f : angularVelocity.x,
				Frozen(RigidbodyConstraints.FreezeRotationY) ? 0f : angularVelocity.y,
				Frozen(RigidbodyConstraints.FreezeRotationZ) ? 0f : angularVelocity.z);
			if (velocity != Vector3.zero)
				transform.position = transform.position + velocity * dt;
			if (angularVelocity != Vector3.zero)
			{
				float toDegrees = dt * 180f / (float)System.Math.PI;
				transform.rotation = Quaternion.Euler(angularVelocity * toDegrees) * transform.rotation;
			}
		}
	}
}
