/*
 * Spawns a short-lived crosshair. One frame after appearing, it looks within 2.4 units for a
 * practice or AI opponent, follows it, and hands it to the player's Shoot as the target. The
 * object destroys itself after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class croshair : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        Invoke("delet", 1f);
        yield return null;
        float r = 2.4f;
        Collider[] cols = Physics.OverlapSphere(transform.position, r);
        foreach (var h in cols)
        {
            if (h.GetComponent<AIAgent>() != null || h.GetComponent<AIPracticeAgent>())
            {
                // When currOponnentsLvl isn't zero, the search stops with no target.
                if(MenuScript.currOponnentsLvl != 0)
                {
                    break;
                }
                target = h.gameObject;
                // The player is found through whichever camera script the main camera has, checked
                // in this order.
                if (Camera.main.GetComponent<PersonalCameraScript>() != null && Camera.main.GetComponent<PersonalCameraScript>().player != null)
                {
                    Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Shoot>().target = target;
                }
                else if(Camera.main.GetComponent<infiniteModeCamera>() != null && Camera.main.GetComponent<infiniteModeCamera>().player != null)
                {
                    Camera.main.GetComponent<infiniteModeCamera>().player.GetComponent<Shoot>().target = target;
                }else if(Camera.main.GetComponent<testCameraScript>() != null && Camera.main.GetComponent<testCameraScript>().player != null)
                {
                    Camera.main.GetComponent<testCameraScript>().player.gameObject.GetComponent<Shoot>().target = target;
                }
                // Only the first matching collider is used.
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(target != null)
        {
            // The crosshair sits 0.6 units above the target and 0.5 units toward negative z.
            this.transform.position = new Vector3(target.transform.position.x, target.transform.position.y+0.6f, target.transform.position.z - 0.5f);
        }
    }

    public void delet()
    {
        Destroy(this.gameObject);
    }
}
