using UnityEngine;

public class SnakesCreator : MonoBehaviour {

    public GameObject snakePrefab;

	// Use this for initialization
	void Start () {
        // Spawns a snake every 3 seconds at this object's position, turned 180 to 210 degrees
        // either way about world up, and destroys each one after 20 seconds.
        InvokeRepeating("createSnake", 0, 3);
	}

    void createSnake()
    {
        GameObject snake = Instantiate(snakePrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
        snake.transform.Rotate(Vector3.up, (Random.value > 0.5 ? 1 : -1)*Random.Range(180f, 210f), Space.World);
        snake.GetComponent<Snake>().speedMultiplayer = 0.5f;
        Destroy(snake, 20);
    } 
}
