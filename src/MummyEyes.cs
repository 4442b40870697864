using UnityEngine;

public class MummyEyes : MonoBehaviour {

	public GameObject eyes;

	// Use this for initialization
	void Start () {
		if (GetComponent<Shoot> ().characterType == Shoot.CharacterType.Mummy &&
		    !this.GetComponent<AIMovement>().teamP) {
			Debug.Log ("asdasfasfas");
			eyes.GetComponent<SkinnedMeshRenderer> ().material.SetColor ("_Color", Color.yellow);
			eyes.GetComponent<SkinnedMeshRenderer>().material.SetColor("_EmissionColor", Color.yellow);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
