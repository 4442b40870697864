/*
 * One frame after spawning, stuns every character within two units whose collider carries one of
 * the listed names, calling stunPlayer on the Powers component each such object must have.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UnityStandardAssets.Effects
{
    public class ExplosionScript : MonoBehaviour
    {
		
		private IEnumerator Start ()
		{
			
			// wait one frame before looking for characters in range
			yield return null;
			
			float r = 2f;
			var cols = Physics.OverlapSphere (transform.position, r);
			List<GameObject> gameobjects = new List<GameObject>();
			foreach (var col in cols)
			{
				// Matches the collider's own name, so a character is hit only if a collider on an
				// object with one of these exact names lies in range.
				if (col.name == "GirlAgent(Clone)" || col.name == "MonsterAgent(Clone)" || col.name == "MummyAgent(Clone)" || col.name == "SoldierAgent(Clone)" || col.name == "Player" || col.name == "Agent(Clone)"){
					gameobjects.Add(col.gameObject);
				}
			}
			foreach (var go in gameobjects)
			{
				go.GetComponent<Powers>().stunPlayer();
				
			}
		}
	}
}
