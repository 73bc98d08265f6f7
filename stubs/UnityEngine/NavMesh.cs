// Stand-in for the Unity engine: UnityEngine.AI (NavMesh, NavMeshAgent, NavMeshHit). Plain: every
// point is walkable; an agent walks straight to its destination at its speed.
namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		// Every point is on the mesh: the nearest walkable point is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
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
