/*
 * Pushes every rigidbody near the explosion once, one frame after spawning. Radius, force and
 * upward lift all scale with the ParticleSystemMultiplier on the same object, which must be
 * present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4f;
		
		
		
        private IEnumerator Start ()
        {
			
			// wait one frame because some explosions instantiate debris which should then
			// be pushed by physics force
			yield return null;
			
			
			float multiplier = GetComponent<ParticleSystemMultiplier>().multiplier;
            // With multiplier 1.5, radius is 15, force 6 and the upward modifier 1.5.
            float r = 10 * multiplier;
            var cols = Physics.OverlapSphere (transform.position, r);
            var rigidbodies = new List<Rigidbody>();
            foreach (var col in cols)
            {
                // Several colliders can share one rigidbody; collecting each only once keeps it
                // from being pushed repeatedly.
                if (col.attachedRigidbody != null && !rigidbodies.Contains (col.attachedRigidbody))
                {
                    rigidbodies.Add (col.attachedRigidbody);
                }
            }
            foreach (var rb in rigidbodies)
            {
                rb.AddExplosionForce (explosionForce * multiplier, transform.position , r, 1 * multiplier, ForceMode.Impulse);
            }
        }
    }
}
