/*
 * Deactivates the object, rather than destroying it, once its accumulated time exceeds timeout.
 * The timer is zeroed, so a reactivated object waits the full timeout again.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    private float time;
    public float timeout = .5f;

    void Update()
    {
        time += Time.deltaTime;
        if (time > timeout)
        {
            time = 0;
            gameObject.SetActive(false);
        }
    }

    public void SetTimeOut(float t)
    {
        timeout = t;
    }

    public void ResetTime()
    {
        time = 0;
    }
}
