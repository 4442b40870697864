/*
 * Whirlwind that, one frame after it starts, finds every Shoot holder within a radius of 2.4. For
 * each one it sets drag and gives its own transform as Posicion on that character's Powers, then
 * calls endhuracan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace UnityStandardAssets.Effects {
	public class huracan : MonoBehaviour {

		IEnumerator Start() {
			yield return null;
			float r = 2.4f;
			Collider[] cols = Physics.OverlapSphere(transform.position, r);
			// Matches are collected first and processed in a second loop; a character with several
			// colliders in range is added once per collider.
			List<GameObject> gameobjects = new List<GameObject>();
			foreach (Collider c in cols) {
				if (c.gameObject.GetComponent<Shoot>() != null) {
					gameobjects.Add(c.gameObject);
				}
			}
			foreach (GameObject o in gameobjects) {
				o.GetComponent<Powers>().drag = true;
				o.GetComponent<Powers>().Posicion = transform;
				o.GetComponent<Powers>().endhuracan();
			}
		}


	}
}
