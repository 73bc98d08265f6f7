using UnityEngine;
using UnityEngine.AI;

public class bl_RandomBot : MonoBehaviour {

    private NavMeshAgent m_Agent;
    private NavMeshAgent Agent
    {
        get
        {
            if (m_Agent == null) { m_Agent = GetComponent<NavMeshAgent>(); }
            return m_Agent;
        }
    }

    /// <summary>
    /// A new destination is picked only when the agent has no path and none is being computed, so
    /// the bot keeps wandering without a timer.
    /// </summary>
    void FixedUpdate()
    {
        if(!Agent.hasPath && !Agent.pathPending)
        {
            RandomBot();
        }
    }

    void RandomBot()
    {
        // The random point is up to 50 units away in any direction, including up and down.
        Vector3 pos = Random.insideUnitSphere * 50;
        pos += transform.position;
        NavMeshHit hit;
        // Area mask 1 keeps the search to the first NavMesh area, and 50 is the search radius
        // around the point.
        NavMesh.SamplePosition(pos, out hit, 50, 1); //Here 50 indica the max position for the bot
        Vector3 final = hit.position;
        Agent.SetDestination(final);
    }
}
