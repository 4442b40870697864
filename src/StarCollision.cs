/*
 * When the object named Player enters its trigger, adds one star through the main camera's
 * infiniteModeCamera and destroys itself.
 */
using UnityEngine;

public class StarCollision : MonoBehaviour {

    infiniteModeCamera cameraScript;

	// Use this for initialization
	void Start () {
        cameraScript = Camera.main.GetComponent<infiniteModeCamera>();
	}
	
	void OnTriggerEnter (Collider other) {
	    if(other.gameObject.name != "Player")
        {
            return;
        }
        cameraScript.starsUp(1);
        Destroy(this.gameObject);
	}
}
