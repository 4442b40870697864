/*
 * Pushes a snake forward with an impulse each physics step. When it enters the trigger of the
 * object named Player, it poisons it through Powers and plays its sound.
 */
using UnityEngine;

public class Snake : MonoBehaviour {

    public float speedMultiplayer = 0.5f;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
        move();
	}

    void move()
    {
        GetComponent<Rigidbody>().AddForce(transform.forward * speedMultiplayer * Time.deltaTime, ForceMode.Impulse);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Player")
        {
            col.gameObject.GetComponent<Powers>().poisonPlayer();
            GetComponent<AudioSource>().Play();
        }
    }
}
