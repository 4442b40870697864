/*
 * Gathers the child particle systems at Start; Extinguish stops their emission, letting particles
 * already alive finish, and must not be called before Start has filled the array.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExtinguishableParticleSystem : MonoBehaviour
    {
        private ParticleSystem[] m_Systems;       // The particle systems that make up the effect.
        public float multiplier = 1f;
        private void Start()
        {
            m_Systems = GetComponentsInChildren<ParticleSystem>();
        }


        public void Extinguish()
        {

            foreach (var m_System in m_Systems)
            {

                // In all particle systems, stop generating new particles.
                ParticleSystem.EmissionModule em = m_System.emission;
                em.enabled = false;
            }
        }
    }
}
