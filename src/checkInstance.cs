/*
 * Keeps one persistent music object across scene loads, destroying any later copies in Awake.
 * Every frame it enables or disables its AudioSource to follow MenuScript.isMusicOn.
 */
using UnityEngine;

public class checkInstance : MonoBehaviour
{
    static checkInstance instance = null;

    public static checkInstance Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if(instance != null && instance != this)
        {
            Destroy(this.gameObject);
            // The return stops a destroyed copy from claiming the instance.
            return;
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        if (!MenuScript.isMusicOn)
        {
            GetComponent<AudioSource>().enabled = false;
        }else
        {
            GetComponent<AudioSource>().enabled = true;
        }
    }
}
