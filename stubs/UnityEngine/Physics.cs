// Stand-in for the Unity engine: Physics queries (Raycast, Linecast, OverlapSphere), Ray, RaycastHit
// and the physics step. Plain: colliders are world-space boxes; queries see enabled colliders on
// active objects, triggers included; the step moves rigidbodies, rests them on static colliders
// with friction and sends trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 rayOrigin;
		Vector3 rayDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			rayOrigin = origin;
			rayDirection = direction.normalized;
		}

		public Vector3 origin { get { return rayOrigin; } }
		public Vector3 direction { get { return rayDirection; } }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		Vector3 hitPoint;
		Vector3 hitNormal;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal)
		{
			hitCollider = collider;
			hitPoint = point;
			hitNormal = normal;
		}

		public Vector3 point { get { return hitPoint; } }
		public Vector3 normal { get { return hitNormal; } }
		// As in Unity: the transform of the hit collider's rigidbody when it has one, else the collider's.
		public Transform transform
		{
			get
			{
				if (hitCollider == null)
					return null;
				Rigidbody body = hitCollider.Body;
				return body != null ? body.transform : hitCollider.transform;
			}
		}
	}

	public static class Physics
	{
		// Every layer but "Ignore Raycast" (layer 2), Unity's default for ray casts.
		internal const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// The nearest collider the ray enters within maxDistance; colliders that hold the origin are
		// not hit, as in Unity.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float length = (float)System.Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			if (length == 0f)
				return false;
			Vector3 dir = direction / length;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector3 min, max, normal;
				float t;
				c.WorldBox(out min, out max);
				if (RayBox(origin, dir, min, max, out t, out normal) && t <= best)
				{
					best = t;
					hitInfo = new RaycastHit(c, origin + dir * t, normal);
					found = true;
				}
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = end - start;
			float length = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
			return Raycast(start, d, out hitInfo, length, layerMask);
		}

		// Colliders whose box comes within radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float dx = position.x - System.Math.Max(min.x, System.Math.Min(position.x, max.x));
				float dy = position.y - System.Math.Max(min.y, System.Math.Min(position.y, max.y));
				float dz = position.z - System.Math.Max(min.z, System.Math.Min(position.z, max.z));
				if (dx * dx + dy * dy + dz * dz <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.Live)
					live.Add(c);
			return live;
		}

		// Slab test: the distance at which the ray enters the box and the face it enters by.
		static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out Vector3 normal)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			t = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
				float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (System.Math.Abs(di) < 1e-9f)
				{
					if (oi < lo || oi > hi)
						return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				float near = System.Math.Min(t1, t2), far = System.Math.Max(t1, t2);
				if (near > enter)
				{
					enter = near;
					axis = i;
					sign = di > 0f ? -1f : 1f;
				}
				exit = System.Math.Min(exit, far);
			}
			if (axis < 0 || enter > exit || enter < 0f)
				return false;
			t = enter;
			normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return true;
		}

		// ---- The physics step, called by the frame loop once per fixed step ----

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) a, (Collider, Collider) b)
			{
				return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
			}

			public int GetHashCode((Collider, Collider) p)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item1) * 31
					+ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		// Pairs touching after the last step, and whether they touched as triggers.
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>(new PairComparer());
		static List<(Collider, Collider)> contactOrder = new List<(Collider, Collider)>();

		internal static void Reset() { contacts.Clear(); contactOrder.Clear(); }

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (body != null && body.gameObject.activeInHierarchy)
					body.Move(dt);

			List<Collider> live = LiveColliders();
			int n = live.Count;
			Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				live[i].WorldBox(out mins[i], out maxs[i]);
				bodies[i] = live[i].Body;
			}

			// A moving body's solid colliders are pushed out of static solid ones along the shallowest
			// axis, and its speed into them stops; resting on top of one, its horizontal speed loses
			// friction's share (0.6, Unity's default material) of the speed stopped downward.
			for (int i = 0; i < n; i++)
			{
				Rigidbody body = bodies[i];
				if (body == null || body.isKinematic || live[i].isTrigger)
					continue;
				for (int j = 0; j < n; j++)
				{
					if (bodies[j] != null || live[j].isTrigger)
						continue;
					Vector3 push = Vector3.zero;
					float depth = float.MaxValue;
					for (int axis = 0; axis < 3; axis++)
					{
						float up = maxs[j][axis] - mins[i][axis], down = maxs[i][axis] - mins[j][axis];
						if (up <= 0f || down <= 0f) { depth = -1f; break; }
						float d = up < down ? up : -down;
						if (System.Math.Abs(d) < depth) { depth = System.Math.Abs(d); push = Vector3.zero; push[axis] = d; }
					}
					if (depth <= 0f)
						continue;
					body.transform.position = body.transform.position + push;
					Vector3 v = body.velocity;
					float h = (float)System.Math.Sqrt(v.x * v.x + v.z * v.z);
					if (push.y > 0f && v.y < 0f && h > 0f)
						v *= System.Math.Max(0f, 1f + 0.6f * v.y / h);
					for (int axis = 0; axis < 3; axis++)
						if (push[axis] * v[axis] < 0f) v[axis] = 0f;
					body.velocity = v;
					for (int k = 0; k < n; k++)
						if (ReferenceEquals(bodies[k], body)) { mins[k] = mins[k] + push; maxs[k] = maxs[k] + push; }
				}
			}

			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>(new PairComparer());
			List<(Collider, Collider)> nowOrder = new List<(Collider, Collider)>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					if (bodies[i] == null && bodies[j] == null)
						continue;
					if (ReferenceEquals(bodies[i], bodies[j]))
						continue;
					if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x
						|| mins[i].y > maxs[j].y || mins[j].y > maxs[i].y
						|| mins[i].z > maxs[j].z || mins[j].z > maxs[i].z)
						continue;
					(Collider, Collider) pair = live[i].PhysicsId < live[j].PhysicsId ? (live[i], live[j]) : (live[j], live[i]);
					now[pair] = live[i].isTrigger || live[j].isTrigger;
					nowOrder.Add(pair);
				}
			}

			HashSet<Collider> inScene = new HashSet<Collider>(live, System.Collections.Generic.ReferenceEqualityComparer.Instance);
			List<(Collider, Collider, bool, string)> messages = new List<(Collider, Collider, bool, string)>();
			foreach ((Collider, Collider) pair in contactOrder)
			{
				bool wasTrigger = contacts[pair];
				bool isTrigger;
				bool touching = now.TryGetValue(pair, out isTrigger);
				// A collider that was destroyed, disabled or deactivated (or is gone with the scene)
				// leaves without a message, as in Unity.
				if (!inScene.Contains(pair.Item1) || !inScene.Contains(pair.Item2))
					continue;
				if (!touching || isTrigger != wasTrigger)
					messages.Add((pair.Item1, pair.Item2, wasTrigger, "Exit"));
			}
			foreach ((Collider, Collider) pair in nowOrder)
			{
				bool wasTrigger;
				bool touched = contacts.TryGetValue(pair, out wasTrigger);
				bool isTrigger = now[pair];
				messages.Add((pair.Item1, pair.Item2, isTrigger, touched && wasTrigger == isTrigger ? "Stay" : "Enter"));
			}
			contacts = now;
			contactOrder = nowOrder;

			foreach ((Collider a, Collider b, bool trigger, string phase) in messages)
			{
				if (trigger)
				{
					Deliver(a, "OnTrigger" + phase, b);
					Deliver(b, "OnTrigger" + phase, a);
				}
				else
				{
					Deliver(a, "OnCollision" + phase, new Collision(b));
					Deliver(b, "OnCollision" + phase, new Collision(a));
				}
			}
		}

		// To the collider's object and, when the rigidbody it moves with sits elsewhere, to that
		// object too.
		static void Deliver(Collider to, string method, object arg)
		{
			if (to == null)
				return;
			GameObject own = to.gameObject;
			Rigidbody body = to.Body;
			own.SendMessage(method, arg);
			if (body != null && !ReferenceEquals(body.gameObject, own))
				body.gameObject.SendMessage(method, arg);
		}
	}
}
