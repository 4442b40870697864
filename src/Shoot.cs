/*
 * Drives one character's throw. shoot turns the body toward the target, records the target's
 * positions and fires the ThrowTheBall trigger. makeShoot then detaches the ball and launches it
 * through BallScript.ReleasMe. For AI agents, saveOpponentEndPos runs 1.4 seconds after shoot and
 * sorts how the opponent moved into one of four counters on AIAgent. The ball and throwing fields
 * are shared state: ball is cleared on release so Update can adopt the next ball found in the
 * hand, and throwing stops an agent from starting a second throw until it is reset.
 */
using UnityEngine;

public class Shoot : MonoBehaviour
{
    public CharacterType characterType;
    public enum CharacterType{Boy,Girl,Monster,Soldier,Mummy,Ninja,Alien,Elf,Spaceman};
    public GameObject shaddow;
    public AudioSource lanzar;
    public AudioSource pickpower;
    public int lifes = 2;
    public bool isAgent = true;
    public int hits;
    public bool throwing = false;
    public GameObject ball;
    public GameObject beforeReleaseBall;
    public GameObject target;
    public Vector3 atStartPos;
    public GameObject auxTgt;
    private Vector3 beforeShootPos;
    public Vector3 oldTargetPos;
    Animator anim;
    AIAgent aiAgentScript;
    AIMovement aiMovement;
    public BasePowerScript.PowerType power;
    /// <summary>
    /// Chance per throw that an agent leads its shot toward the opponent's movement; Start sets it
    /// from the difficulty level, from 0.25 for Easy up to 1 for Expert.
    /// </summary>
    public float prob;
    public bool canCapture;

    void Update()
    {
        // Once a ball is known, the hand search is skipped.
        if(ball != null)return;
        // The held ball is found by a fixed bone path and the default clone name, so renaming
        // either stops pickup detection here and in makeShoot.
        Transform ballInHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos/ball(Clone)");
        if(ballInHand != null)
        {
            if(isAgent)GetComponent<InitializationScript>().iGotIt = true;
            ball = ballInHand.gameObject;
        }
    }

    void Start()
    {
        anim = GetComponent<Animator>();
        aiAgentScript = GetComponent<AIAgent>();
        aiMovement = GetComponent<AIMovement>();
        // Non-agents and agents without an initialization script keep prob at its serialized
        // value.
        if(aiAgentScript==null)return;
        if(aiMovement.initScript == null)return;
        switch(aiMovement.initScript.lvl)
        {
            case InitializationScript.Level.Easy:
                prob = 0.25f;
            break;
            case InitializationScript.Level.Medium:
                prob = 0.5f;
            break;
            case InitializationScript.Level.Hard:
                prob = 0.75f;
            break;
            case InitializationScript.Level.Expert:
                prob = 1f;
            break;
        }
    }

    public void powerAcquired()
    {
        // Cancelling first restarts the timer, so a power lasts 7 seconds from its latest pickup
        // instead of expiring on the earlier schedule.
        CancelInvoke("setPowerToNone");
        Invoke("setPowerToNone",7f);
    }

    public void shoot(GameObject ball,GameObject target)
    {
        // Agents cannot start a throw mid-throw, but players can; crouching blocks everyone.
        if(isAgent && throwing)return;
        if(anim.GetBool("Crouching"))return;
        throwing = true;
        this.ball = ball;
        this.target = target;
        // atStartPos records where the target stood when the throw began; makeShoot leads its aim
        // from this point.
        if(isAgent && aiMovement.opponent!= null)
        {
            atStartPos = aiMovement.opponent.transform.position;
        }
        else if(!isAgent)atStartPos = target.transform.position;
        oldTargetPos = target.transform.position;
        // Looking at a point at this character's own height turns it only about the vertical axis.
        Vector3 shootPos = new Vector3(target.transform.position.x,transform.position.y,target.transform.position.z);
        transform.LookAt(shootPos);
        // Rotation is fully frozen while throwing; setThrowing frees the Y axis again.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        // A null ball aborts the throw and clears throwing so that another throw can start.
        if(ball == null)
        {
            throwing = false;
            Debug.Log("BUG");
            return;
        }
        beforeReleaseBall = ball;
        anim.SetBool("IgotIt",false);
        // Fire power doubles the animation speed, so the throw animation plays twice as fast.
        if(power == BasePowerScript.PowerType.Fire)
        {
            anim.speed*=2;
        }
        anim.SetTrigger("ThrowTheBall");
        if(isAgent)
        {
            if(aiMovement.opponent != null)beforeShootPos = aiMovement.opponent.transform.position; 
            // saveOpponentEndPos runs 1.4 s later and compares the opponent's new position with
            // beforeShootPos.
            Invoke("saveOpponentEndPos",1.4f);
        }
    }

    void setThrowing()
    {
        throwing = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX|RigidbodyConstraints.FreezeRotationZ;
    }
    void setPowerToNone()
    {
        power = BasePowerScript.PowerType.None;
    }
    void makeShoot()
    {
        // If ball was cleared after the throw began, it is recovered from the hand bone; if no
        // ball is there, the release is abandoned.
        if(ball == null && beforeReleaseBall != null)
        {
            Transform ballInHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos/ball(Clone)");
            if(ballInHand != null)
            {
                if(isAgent)GetComponent<InitializationScript>().iGotIt = true;
                ball = ballInHand.gameObject;
            }else return;
        }
        if(ball == null)return;
        // The launch point is one unit from the ball toward the target on the y = 0.65 plane. For
        // a ball at (0,1,0) and a target at (3,0,4), the direction is (0.6,0,0.8), so the ball
        // starts at (0.6,0.65,0.8).
        Vector3 pos = ball.transform.position;
        pos.y = 0.65f;
        Vector3 tpos = target!=null ? target.transform.position : oldTargetPos;
        tpos.y = 0.65f;
        GameObject aux = Instantiate(auxTgt, pos, Quaternion.identity);
        aux.transform.Translate((tpos - pos).normalized);
        ball.transform.parent = null;
        ball.transform.position = aux.transform.position;
        // Freezing Y keeps the ball flying flat on the 0.65 plane.
        ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        lanzar.Play();
        ball.GetComponent<BallScript>().shootedBy = gameObject;
        // With chance prob, an agent leads its shot. If the opponent moved less than 2 units, it
        // aims 70% of the way from atStartPos to the opponent; for example, from (0,0,0) to
        // (1,0,0) it aims at (0.7,0,0). Otherwise, as in every other throw, it aims straight at
        // the target when currOponnentsLvl is nonzero, or 90% of the way there when it is zero.
        if(isAgent && aiMovement.opponent!= null && Random.value < prob)
        {
            if((atStartPos - aiMovement.opponent.transform.position).magnitude < 2f)
            {
                ball.GetComponent<BallScript>().ReleasMe(( Lerp(atStartPos,aiMovement.opponent.transform.position, 0.7f) - ball.transform.position).normalized);
            }else if (MenuScript.currOponnentsLvl != 0)
            {
                ball.GetComponent<BallScript>().ReleasMe(( (target!=null ? target.transform.position : oldTargetPos) - ball.transform.position).normalized);
            }else{
                ball.GetComponent<BallScript>().ReleasMe(( Lerp(atStartPos,target!=null ? target.transform.position : oldTargetPos, 0.9f) - ball.transform.position).normalized);
            }
        }else if (MenuScript.currOponnentsLvl != 0)
        {
            ball.GetComponent<BallScript>().ReleasMe(( (target!=null ? target.transform.position : oldTargetPos) - ball.transform.position).normalized);
        }else{
            ball.GetComponent<BallScript>().ReleasMe(( Lerp(atStartPos,target!=null ? target.transform.position : oldTargetPos, 0.9f) - ball.transform.position).normalized);
        }
        Destroy(aux);
        // The hand reference is cleared here and on the owning controller so that a new ball can
        // be picked up.
        ball = null;
        if(isAgent)
        {
            GetComponent<InitializationScript>().iGotIt = false;
        }
        else
        {
            GetComponent<TouchLogic>().ball = null;
        }
    }

    void saveOpponentEndPos()
    {   
        // throwing is cleared here as well, so an agent can throw again 1.4 s after shoot.
        throwing = false;
        if(aiMovement.opponent == null)return;
        Vector3 opEnd = aiMovement.opponent.transform.position;
        Vector3 vec1 = beforeShootPos - transform.position;
        Vector3 vec2 = opEnd - transform.position;
        float alpha = getAngleBetween(vec1,vec2);
        bool farther = vec2.magnitude > vec1.magnitude;
        // Counter index: 0 for farther with a negative angle, 1 for farther with a positive angle,
        // 2 for closer with a positive angle, and 3 for any other case, including an angle of
        // exactly 0.
        int heuristic = 0;
        if((alpha < 0) && farther)heuristic = 0;
        else if ((alpha > 0) && farther)heuristic = 1;
        else if ((alpha > 0) && !farther)heuristic = 2;
        else heuristic = 3;
        aiAgentScript.afterAttackMovements[heuristic]++;
        if(GetComponent<InitializationScript>().isThere)aiAgentScript.isThereMovements[heuristic]++;
    }

    void putOnHand()
    {
        if(ball != null)ball.GetComponent<BallScript>().putOnHand();
    }

    void setCrouching()
    {
        anim.SetBool("Crouching",false);
        anim.SetBool("IgotIt",true);
    }

    public void pickPower()
    {
        pickpower.Play();
    }

    /// <summary>
    /// Returns the unsigned angle, negated when newDirection lies left of referenceForward seen
    /// from above. Cross(up, forward) points to the right, and Mathf.Sign gives 1 for zero.
    /// </summary>
    private float getAngleBetween(Vector3 referenceForward, Vector3 newDirection)
    {
        Vector3 referenceRight = Vector3.Cross(Vector3.up, referenceForward);
        float angle = Vector3.Angle(newDirection, referenceForward);
        float sign = Mathf.Sign(Vector3.Dot(newDirection, referenceRight));
        return sign * angle;
    }

    /// <summary>
    /// Unclamped: a percent outside 0..1 extrapolates past start or end.
    /// </summary>
    private Vector3 Lerp(Vector3 start, Vector3 end, float percent)
    {
        return start + percent*(end - start);
    }
}
