using UnityEngine;
using UnityEngine.AI;

public class NavMeshTestMove : MonoBehaviour
{

    public Transform target;
    NavMeshAgent agent;
    // Use this for initialization
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // Re-targets every frame, so the agent follows a moving target.
        agent.SetDestination(target.position);
    }
}
