using UnityEngine;

public class SpaceManVisor : MonoBehaviour {

    public GameObject visor;
    public Color32 color;

	// Use this for initialization
	void Start () {
        if (GetComponent<Shoot>().characterType == Shoot.CharacterType.Spaceman && !GetComponent<AIMovement>().teamP)
        {
            visor.GetComponent<SkinnedMeshRenderer>().material.SetColor("_Color", color);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
