// Stand-in for the Unity engine: colliders. Plain: every collider is a box in world space,
// made from its local box and the transform (position, rotation and scale).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				WorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The box in the collider's own space; a plain Collider is a unit cube.
		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		// The smallest world-space box around the eight corners of the local box.
		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c, s;
			LocalBox(out c, out s);
			float hx = s.x * 0.5f, hy = s.y * 0.5f, hz = s.z * 0.5f;
			min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(new Vector3(
					c.x + ((i & 1) == 0 ? -hx : hx),
					c.y + ((i & 2) == 0 ? -hy : hy),
					c.z + ((i & 4) == 0 ? -hz : hz)));
				min = new Vector3(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y), System.Math.Min(min.z, p.z));
				max = new Vector3(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y), System.Math.Max(max.z, p.z));
			}
		}

		// Takes part in physics: not destroyed, enabled, and its object active in the scene.
		internal bool Live
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// The rigidbody this collider moves with: on its own object or the nearest parent.
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		// Order of the collider in pairs; given on first use, fresh for copies.
		int physicsId;
		static int lastPhysicsId;
		internal int PhysicsId
		{
			get
			{
				if (physicsId == 0)
					physicsId = ++lastPhysicsId;
				return physicsId;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * (radius * 2f);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis the height runs along: 0 is X, 1 is Y, 2 is Z.
		public int direction = 1;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			float d = radius * 2f, h = System.Math.Max(height, d);
			s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}
	}

	// What OnCollisionEnter/Stay/Exit receive: the other side of the contact. As in Unity, its
	// gameObject and transform are those of the other side's rigidbody when it has one.
	public class Collision
	{
		readonly Collider other;
		readonly Rigidbody otherBody;

		internal Collision(Collider other)
		{
			this.other = other;
			otherBody = other.Body;
		}

		public GameObject gameObject { get { return otherBody != null ? otherBody.gameObject : other.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}
}
