// Stand-in for the Unity engine: UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshHit). Plain: the tops of
// the static solid colliders are walkable; an agent walks straight to its destination at its speed.
namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		// The walkable point nearest the sample: of the tops of static solid colliders (no rigidbody, no
		// trigger) a ray down meets from maxDistance above the sample to maxDistance below it, the closest.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			bool found = false;
			Vector3 from = sourcePosition + Vector3.up * maxDistance;
			RaycastHit top;
			while (Physics.Raycast(from, Vector3.down, out top, from.y - sourcePosition.y + maxDistance))
			{
				if (top.hitCollider.Body == null && !top.hitCollider.isTrigger && (!found || Mathf.Abs(top.point.y - sourcePosition.y) < Mathf.Abs(hit.position.y - sourcePosition.y)))
				{
					hit.position = top.point;
					found = true;
				}
				from = top.point + Vector3.down * 0.001f;
			}
			return found;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;

		bool moving;
		Vector3 destination;

		public bool hasPath
		{
			get { return moving; }
		}

		// A path here is the straight line, ready as soon as it is asked for.
		public bool pathPending
		{
			get { return false; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			moving = true;
			return true;
		}

		void Step(float dt)
		{
			Vector3 to = destination - transform.position;
			float distance = to.magnitude;
			float stride = speed * dt;
			if (distance <= stride)
			{
				transform.position = destination;
				moving = false;
			}
			else
				transform.position = transform.position + to * (stride / distance);
		}

		// Once per frame, from Animator.UpdateAll: every enabled agent on an active object walks.
		internal static void StepAll(float dt)
		{
			foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
				if (agent.moving && agent.isActiveAndEnabled)
					agent.Step(dt);
		}
	}
}
