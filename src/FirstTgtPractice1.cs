/*
 * Sets up a practice round the first time any collider enters the trigger. It spawns four balls
 * wired to the walls and camera and registered with testCameraScript, a slowed two-life practice
 * opponent that patrols between auxTgt1 and auxTgt2, and an ice power. It then shows the camera's
 * secondPartMenu and freezes time.
 */
using UnityEngine;

public class FirstTgtPractice1 : MonoBehaviour
{
    public GameObject agentPrefab;
    public GameObject ballPrefab;
    public GameObject icePower;
    public Transform auxTgt1;
    public Transform auxTgt2;
    public Camera cam;
    /// <summary>
    /// Counts firings; any value above zero makes later entries return at once.
    /// </summary>
    int count = 0;
    public Transform frontWall;
    public Transform backWall;

    void OnTriggerEnter(Collider other)
    {
        if (count > 0)
            return;
        // The balls sit 2 units ahead of the trigger, at x offsets of +2, +1, 0 and -3.
        var obj = Instantiate(ballPrefab, new Vector3(transform.position.x+2, transform.position.y + 0.5f, transform.position.z+2), Quaternion.identity);
        obj.GetComponent<BallScript>().backWall = backWall;
        obj.GetComponent<BallScript>().frontWall = frontWall;
        obj.GetComponent<BallScript>().cam = cam;
        var obj1 = Instantiate(ballPrefab, new Vector3(transform.position.x+1, transform.position.y + 0.5f, transform.position.z+2), Quaternion.identity);
        obj1.GetComponent<BallScript>().backWall = backWall;
        obj1.GetComponent<BallScript>().frontWall = frontWall;
        obj1.GetComponent<BallScript>().cam = cam;
        var obj2 = Instantiate(ballPrefab, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z+2), Quaternion.identity);
        obj2.GetComponent<BallScript>().backWall = backWall;
        obj2.GetComponent<BallScript>().frontWall = frontWall;
        obj2.GetComponent<BallScript>().cam = cam;
        var obj3 = Instantiate(ballPrefab, new Vector3(transform.position.x-3, transform.position.y + 0.5f, transform.position.z+2), Quaternion.identity);
        obj3.GetComponent<BallScript>().backWall = backWall;
        obj3.GetComponent<BallScript>().frontWall = frontWall;
        obj3.GetComponent<BallScript>().cam = cam;
        cam.GetComponent<testCameraScript>().balls.Add(obj);
        cam.GetComponent<testCameraScript>().balls.Add(obj1);
        cam.GetComponent<testCameraScript>().balls.Add(obj2);
        cam.GetComponent<testCameraScript>().balls.Add(obj3);
        count++;

        var gob = Instantiate(agentPrefab, new Vector3(transform.position.x + 2, transform.position.y + 0.5f, transform.position.z + 6.5f), Quaternion.identity);
        // The opponent is placed 6.5 units beyond the trigger and turned half a turn about the
        // vertical axis.
        gob.transform.Rotate(Vector3.up, 180);
        gob.GetComponent<Shoot>().lifes = 2;
        gob.GetComponent<Powers>().itsPractice = true;
        // An Animator speed of 0.3 slows the opponent's animation to under a third of normal.
        gob.GetComponent<Animator>().speed = 0.3f;
        // Fills 100 waypoints, with auxTgt1 at even indices and auxTgt2 at odd ones.
        for(int i = 0; i < 100; i++) {gob.GetComponent<AIPracticeAgent>().posList.Add(i%2 == 0 ? auxTgt1 : auxTgt2);}

        var t = Instantiate(icePower, new Vector3(transform.position.x - 1.5f, transform.position.y + 0.5f, transform.position.z + 1.3f), Quaternion.identity);
        t.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Ice;
        cam.GetComponent<testCameraScript>().secondPartMenu.enabled = true;
        // A time scale of 0 halts scaled-time movement and physics until something sets it back.
        Time.timeScale = 0;
    }
}
