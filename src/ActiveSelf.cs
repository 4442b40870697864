/*
 * Each time this object is enabled, it reactivates every descendant and itself, using transforms
 * cached once in Awake.
 */
using UnityEngine;

public class ActiveSelf : MonoBehaviour
{
    private Transform[] childs;

    private void Awake()
    {
        childs = GetComponentsInChildren<Transform>(true);
    }


    void OnEnable()
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].gameObject.SetActive(true);
        }

        print(childs.Length + "@@@@@@@");
    }



}
