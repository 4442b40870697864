using UnityEngine;

public class dontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	void Awake() {
			DontDestroyOnLoad(gameObject);
	}
}
