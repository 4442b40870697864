/*
 * Flickers a fire light each frame: Perlin noise drives brightness and jiggles the light around
 * one unit above its parent. Extinguish freezes the effect and switches the light off for good.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class FireLight : MonoBehaviour
    {
        private float m_Rnd;                    //A random seed
        private Light m_Light;

        private bool m_Burning = true;          // Whether the fire is burning and light is active

        private void Start()
        {
            // Offsets the noise sampling so several fires placed together do not flicker in step.
            m_Rnd = Random.value * 100;           // Set random seed
            m_Light = GetComponent<Light>();
        }

        // Update is called once per frame
        private void Update()
        {
            if (m_Burning)
            {
                // Perlin noise is roughly 0 to 1, so intensity moves smoothly between about 0 and
                // 2.
                m_Light.intensity = 2*Mathf.PerlinNoise(m_Rnd + (Time.time), m_Rnd + 1f + (Time.time*1)); //Set light intensity
				
				// Each axis samples noise at different offsets (0 to 5) so axes move
				// independently; subtracting 0.5 centres each wobble near zero, and time doubled
				// makes position change faster than brightness.
				transform.localPosition = Vector3.up + new Vector3((Mathf.PerlinNoise(m_Rnd + 0 + (Time.time*2), m_Rnd + 1 + (Time.time*2)) - 0.5f),
				                                            (Mathf.PerlinNoise(m_Rnd + 2 + (Time.time*2), m_Rnd + 3 + (Time.time*2)) - 0.5f),
																   (Mathf.PerlinNoise(m_Rnd + 4 + (Time.time*2), m_Rnd + 5 + (Time.time*2)) - 0.5f))*1; 
            }
        }

        /// <summary>
        /// Update no longer moves the light, so it stays wherever it last was.
        /// </summary>
        public void Extinguish()
        {
            m_Burning = false;
            m_Light.enabled = false;
        }
    }
}
