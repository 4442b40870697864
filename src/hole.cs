/*
 * Knocks out any character that falls into the hole. On contact with a Shoot holder it sets lives
 * to zero, disables the capsule collider, plays both sounds, clears the infinite-mode camera's
 * player, and freezes horizontal movement and tilt.
 */
using UnityEngine;

public class hole : MonoBehaviour {

	
	void OnCollisionEnter(Collision col) {
		if(col.gameObject.GetComponent<Shoot>() != null) {
			col.gameObject.GetComponent<Shoot>().lifes = 0;
			col.gameObject.GetComponent<CapsuleCollider>().enabled = false;
			col.gameObject.GetComponent<Body>().loseSound.Play();
			Camera.main.GetComponent<infiniteModeCamera>().player = null;
			// Leaves Y position and Y rotation free, so the character can still move vertically
			// and turn.
			col.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			GetComponent<AudioSource>().Play();
		}
	}
}
