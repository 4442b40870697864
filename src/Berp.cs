/*
 * Keeps a rigidbody springing back toward the position it started at, and lifts other rigidbodies
 * touching it while it moves up.
 */
using UnityEngine;

public class Berp : MonoBehaviour {
    public float forceConstant = 200f;
    private Vector3 origin;
    bool returning = false;
    private float precision = 0.1f;
    public float speed = 9f;
    private Quaternion x;
    private Vector3 targetPos;

    // Use this for initialization
    void Start () {
        origin = transform.position;
        x = transform.rotation;
    }

    // Update is called once per frame
    void Update () {
        // The pull is distance squared times the offset, so it grows with the cube of distance:
        // 0.5 units away with forceConstant 200 gives a force of 25.
        GetComponent<Rigidbody>().AddForce(Vector3.Distance(origin, transform.position) * forceConstant * Vector3.Distance(origin, transform.position) * (origin - transform.position));
        
        // Damping is applied per frame, so it is stronger at higher frame rates.
        GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity * 0.9f;

        
    }
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.GetComponent<Rigidbody>() != null)
        {
            // Ball objects are left alone.
            if (collision.gameObject.GetComponent<BallScript>() != null)
            {
                return;
            }
        }
        if (collision.gameObject.GetComponent<Rigidbody>())
        {
            if (GetComponent<Rigidbody>().velocity.y > 0)
            {
                collision.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 60 * Time.deltaTime, ForceMode.VelocityChange);
            }
        }
        
    }
}
