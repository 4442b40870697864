/*
 * Deflects balls that hit this collider above a height of 0.4: it plays the parent's katana
 * animation and sound, then sends the ball flat toward its shooter and claims it for this object's
 * root.
 */
using UnityEngine;

public class NinjaCollider : MonoBehaviour {
	
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.GetComponent<BallScript> () != null)
		{
			// Balls already claimed by this root are skipped, so a deflected ball is not deflected
			// again.
			if (other.transform.position.y > 0.4f && other.gameObject.GetComponent<BallScript>().shootedBy!=this.gameObject.transform.root.gameObject)
			{
				transform.parent.GetComponent<Animator>().SetTrigger("SwimKatana");
				transform.parent.GetComponent<Powers>().slashKatana.Play();

				Vector3 direction;
				if (other.gameObject.GetComponent<BallScript>().shootedBy == null)
				{
					direction = transform.forward;
				}
				else
				{
					Vector3 shooterPosition = other.gameObject.GetComponent<BallScript>().shootedBy.transform.position;
					// The y component is zeroed so the return path stays horizontal.
					direction = new Vector3(shooterPosition.x - transform.position.x, 0f, shooterPosition.z - transform.position.z);
				}
				direction.Normalize();

				other.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
				other.gameObject.GetComponent<Rigidbody>().useGravity = false;
				// With a fixed step of 0.02, the impulse is 16 along the direction; velocity was
				// zeroed first, so only this impulse sets the new motion.
				other.gameObject.GetComponent<Rigidbody>().AddForce(800f * direction * Time.fixedDeltaTime, ForceMode.Impulse);
				other.gameObject.GetComponent<BallScript>().shootedBy = this.gameObject.transform.root.gameObject;
			}
		}
	}
}
