/*
 * Walks an arena agent through posList, the targets AIMovement plans. The child NavMeshAgent is
 * kept on the character and given the first target; CharacterMovement follows its desired
 * velocity. A target within the tolerance, or destroyed, is dropped; an empty list stands still.
 * Nothing moves while Shoot reports a throw. The two counters arrays keep where the opponent went
 * after this agent's throws (Shoot fills them, AIMovement aims with them).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class AIAgent : MonoBehaviour
{
    [Tooltip("NavMeshAgent component of the agent")]
    public NavMeshAgent agent;
    private CharacterMovement charMove;
    private Shoot shoot;
    private Vector3 targetPos;
    private float targetTolerance = .4f;

    public List<Transform> posList = new List<Transform>();
    [Tooltip("Opponent moves after a throw, by direction 0-3")]
    public int[] afterAttackMovements = new int[4];
    [Tooltip("Opponent moves after a throw with a ball on its side, by direction 0-3")]
    public int[] isThereMovements = new int[4];

    void Start()
    {
        agent = GetComponentInChildren<NavMeshAgent>();
        charMove = GetComponent<CharacterMovement>();
        shoot = GetComponent<Shoot>();
    }
    void Update()
    {
        if (shoot.throwing)
        {
            return;
        }
        if (posList.Count == 0)
        {
            agent.transform.position = transform.position;
            charMove.Move(Vector3.zero);
            return;
        }
        if (posList[0] == null)
        {
            posList.RemoveAt(0);
            return;
        }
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
}
