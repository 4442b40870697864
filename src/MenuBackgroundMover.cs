/*
 * Moves the menu background around a repeating diamond of four diagonal legs: top-left, top-right,
 * bottom-right, bottom-left, then top-left again. Each leg is a chain of Invoke calls spaced
 * moveSpeed seconds apart. The legs' offsets cancel, so a full cycle returns the object to where
 * it started. Each leg begins by putting a random background material on the plane.
 */
using UnityEngine;

public class MenuBackgroundMover : MonoBehaviour
{

	public Material[] backgrounds;
	public GameObject plane;

	public float moveDistance;
	public float moveSpeed;
	public float moveTime;

	int topLeft;
	int topRight;
	int bottomLeft;
	int bottomRight;

	// Use this for initialization
	void Start ()
	{
		// Invoke delays run on scaled time, so a timeScale of 0 carried over from another scene
		// would stall the cycle.
		Time.timeScale = 1;
		moveTopLeft();
	}

	void moveTopLeft ()
	{
		if (topLeft == 0)
			plane.GetComponentInChildren<MeshRenderer>().materials = new Material[] { backgrounds[Random.Range(0, 5)] };

		topLeft++;
		// With moveTime 3, the object moves on calls 1 to 3, and call 4 resets the counter and
		// starts the next leg, so each leg moves moveTime whole steps.
		if (topLeft > moveTime)
		{
			topLeft = 0;
			Invoke("moveTopRight", moveSpeed);
			return;
		}

		transform.position = new Vector3(transform.position.x - moveDistance, transform.position.y, transform.position.z + moveDistance);
		Invoke("moveTopLeft", moveSpeed);
	}

	void moveTopRight ()
	{
		if (topRight == 0)
			plane.GetComponentInChildren<MeshRenderer>().materials = new Material[] { backgrounds[Random.Range(0, 5)] };

		topRight++;
		if (topRight > moveTime)
		{
			topRight = 0;
			Invoke("moveBottomRight", moveSpeed);
			return;
		}

		transform.position = new Vector3(transform.position.x + moveDistance, transform.position.y, transform.position.z + moveDistance);
		Invoke("moveTopRight", moveSpeed);
	}

	void moveBottomLeft ()
	{
		if (bottomLeft == 0)
			plane.GetComponentInChildren<MeshRenderer>().materials = new Material[] { backgrounds[Random.Range(0, 5)] };
		bottomLeft++;
		if (bottomLeft > moveTime)
		{
			bottomLeft = 0;
			Invoke("moveTopLeft",moveSpeed);
			return;
		}

		transform.position = new Vector3(transform.position.x - moveDistance, transform.position.y, transform.position.z - moveDistance);
		Invoke("moveBottomLeft", moveSpeed);
	}

	void moveBottomRight ()
	{
		if (bottomRight == 0)
			plane.GetComponentInChildren<MeshRenderer>().materials = new Material[] { backgrounds[Random.Range(0, 5)] };
		if (bottomRight == 0)
			plane.GetComponentInChildren<MeshRenderer>().materials = new Material[] { backgrounds[Random.Range(0, 5)] };
		bottomRight++;
		if (bottomRight > moveTime)
		{
			bottomRight = 0;
			Invoke("moveBottomLeft", moveSpeed);
			return;
		}

		transform.position = new Vector3(transform.position.x + moveDistance, transform.position.y, transform.position.z - moveDistance);
		Invoke("moveBottomRight",moveSpeed);
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
