/*
 * Scales every child particle system once at Start by one multiplier, which ExplosionPhysicsForce
 * also reads to size its push, then restarts each system so the new values apply.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{

    public class ParticleSystemMultiplier : MonoBehaviour
    {
         
        public float multiplier = 1f; 
		
		
        // multiplies the duration, start speed and start size of all particle systems by the multiplier
        private void Start()
        {
            var systems = GetComponentsInChildren<ParticleSystem>();
            foreach (var system in systems)
            {
                system.startSize *= multiplier;
                system.startSpeed *= multiplier;
                // Lerp halfway gives the average of multiplier and 1; multiplier 3 makes lifetime
                // twice as long.
                system.startLifetime *= Mathf.Lerp(multiplier, 1, 0.5f);
                system.Clear();
                system.Play();
            }
        }
    }
}
