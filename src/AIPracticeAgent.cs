/*
 * Walks a practice opponent along the waypoints in posList. The NavMeshAgent only supplies the
 * desired velocity, and CharacterMovement moves the body. A timer flips stay every nine seconds,
 * so the agent alternates between standing and walking, and it does nothing while Shoot reports a
 * throw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
public class AIPracticeAgent : MonoBehaviour
{
    [Tooltip("NavMeshAgent component of the agent")]
    public NavMeshAgent agent;
    private CharacterMovement charMove;
    private Shoot shoot;
    private Vector3 targetPos;
    /// <summary>
    /// Distance in world units at which the first waypoint counts as reached and is removed.
    /// </summary>
    private float targetTolerance = .4f;

    public bool stay = true;
    public List<Transform> posList = new List<Transform>();

    void Start()
    {
        agent = GetComponentInChildren<NavMeshAgent>();
        charMove = GetComponent<CharacterMovement>();
        shoot = GetComponent<Shoot>();
        InvokeRepeating("selfActivator", 0, 9);
        
    }
    void Update()
    {
        if (shoot.throwing)
        {
            return;
        }
        if (posList.Count == 0||stay)
        {
            // The agent is snapped onto the body every frame, so its path is planned from where
            // the character really stands.
            agent.transform.position = transform.position;
            charMove.Move(Vector3.zero);
            return;
        }
        if (posList[0] == null)
        {
            posList.RemoveAt(0);
            return;
        }
        // Movement pauses while the last waypoint is destroyed.
        if (posList[posList.Count-1] == null)
        {
            return;
        }
        if (( posList[0].position-transform.position).magnitude > targetTolerance)
        {
            targetPos = posList[0].position;
            agent.SetDestination(targetPos);

        }
        else
        {
            // A reached waypoint is consumed, and the next live one becomes the destination in the
            // same frame.
            posList.RemoveAt(0);
            if(posList.Count>0 && posList[0]!=null)
                targetPos = posList[0].position;
            else
                return;
            agent.SetDestination(targetPos);
        }
        agent.transform.position = transform.position;
        charMove.Move(agent.desiredVelocity);
    }
    void selfActivator()
    {
        if (shoot.enabled)
        {
            // The flip happens only while Shoot is enabled, and CharacterMovement.stay is kept
            // equal to this flag.
            charMove.stay=stay = !stay;
        }
    }
}
