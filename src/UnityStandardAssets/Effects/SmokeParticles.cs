/*
 * Plays one random clip from the array when the smoke appears; Random.Range excludes its upper
 * bound so any index is valid, but an empty array throws.
 */
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class SmokeParticles : MonoBehaviour
    {
        public AudioClip[] extinguishSounds;            // An array of sounds that are played when the smoke particles appear.


        // Use this for initialization
        private void Start()
        {
            // Choose and play a sound from the array.
            GetComponent<AudioSource>().clip = extinguishSounds[Random.Range(0, extinguishSounds.Length)];
            GetComponent<AudioSource>().Play();
        }
    }
}
