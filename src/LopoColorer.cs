using UnityEngine;

[RequireComponent(typeof(Renderer))]

public class LopoColorer : MonoBehaviour
{
	public Color color;

	void Start ()
	{
		gameObject.GetComponent<Renderer>().material.color = color;
	}

	// Update is called once per frame
	private void Update()
    {
		
	}
}
