/*
 * Resets loose balls that touch this boundary object. It clears their power, speed, trail and
 * particles and teleports them to a random point inside the walls, on the half that holds fewer
 * balls. A ball in hand or being carried is ignored. Any other collider with an enabled AIMovement
 * is told to plan again.
 */
using UnityEngine;

public class BallOut : MonoBehaviour
{
    //walls for limits
    public Transform leftWall;
    public Transform rightWall;
    public Transform frontWall;
    public Transform backWall;
    public Transform topWall;
    public Transform midWall;
    [SerializeField]
    private Material dodgehubMaterial;
    /// <summary>
    /// Lowest height a respawned ball can get.
    /// </summary>
    private float floor = 0.3f;

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.name.Contains("ball"))
        {
            GameObject go = other.gameObject;
            if (go.GetComponent<BallScript>().onHand || go.GetComponent<BallScript>().carrying)
            {
                return;
            }
            go.GetComponent<BallScript>().power = BasePowerScript.PowerType.None;
            go.GetComponent<Rigidbody>().velocity = Vector3.zero;
            float distY;
            float distZ;
            float distX;
            float finalZ;

            //distance between each wall
        
            distZ = Mathf.Abs(backWall.transform.position.z - frontWall.transform.position.z)-1;
            distY = Mathf.Abs((topWall.transform.position.y - floor) / 4);
            distX = Mathf.Abs(rightWall.transform.position.x - leftWall.transform.position.x)-1;
            int p1balls=0;
            int p2balls=0;

            // Balls are counted per isOnPlayerSide value, and the colliding ball counts as minus
            // one on its own side. Example: this ball plus two others with the flag true, and two
            // with it false, give p1balls 1 and p2balls 2.
            foreach (GameObject ball in Camera.main.GetComponent<PersonalCameraScript>().balls)
            {
                if(ball == null)
                    continue;
                if(ball == go)
                {
                    if(ball.GetComponent<BallScript>().isOnPlayerSide)
                         p1balls--;
                    else    
                        p2balls--;
                    continue;
                }
                if(ball.GetComponent<BallScript>().isOnPlayerSide)
                         p1balls++;
                    else    
                        p2balls++;
            }
            go.GetComponent<BallScript>().shootedBy = null;
            // z starts at the back wall when p1balls is lower, otherwise at the mid wall, and
            // spans half the depth.
            go.transform.position = new Vector3(Random.value * distX + leftWall.transform.position.x+0.5f,
                                   Random.value * distY + floor,
                                   Random.value * (distZ / 2) + (p1balls<p2balls?backWall.transform.position.z:midWall.transform.position.z)+0.5f);
          
            go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

            // Power visuals are turned off and the plain material is restored.
            go.transform.Find("Particle System (3)").GetComponent<ParticleSystem>().enableEmission = false;
            go.GetComponent<TrailRenderer>().enabled = false;
            go.GetComponent<MeshRenderer>().material = dodgehubMaterial;

        }
        else
        {
            
            AIMovement c = other.gameObject.GetComponent<AIMovement>();
            if (c == null || !c.enabled)
                return;
            c.Planificate();
       }
    }
}
