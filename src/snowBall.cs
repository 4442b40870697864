using UnityEngine;

public class snowBall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// FixedUpdate is called once per physics step
	void FixedUpdate () {
        GetComponent<Rigidbody>().AddForce(Vector3.back*35, ForceMode.Impulse);
	}

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "Player")
        {
            col.gameObject.GetComponent<Powers>().freezePlayer();
            GetComponent<AudioSource>().Play();
        }
    }
}
