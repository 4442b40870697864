using UnityEngine;

public class InvokeDestroy : MonoBehaviour
{
	void Start()
    {
        Object.Destroy(gameObject, 2.5f);

	}

	// Update is called once per frame
	void Update()
    {
		
	}
}
