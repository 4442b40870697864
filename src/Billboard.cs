/*
 * Copies the main camera's rotation every frame, keeping the object aligned with the view.
 */
using UnityEngine;

public class BillBoard : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {
        transform.rotation = Camera.main.transform.rotation;
    }

}
