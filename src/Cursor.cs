/*
 * Holds the object at its starting world rotation every frame, so it doesn't turn with its parent.
 * It hides both cursor meshes when the parent AIMovement has teamP set.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
    Quaternion rotation;

    public MeshRenderer cursor1;
    public MeshRenderer cursor2;
    // Start is called before the first frame update
    void Start()
    {
        rotation = transform.rotation;
        if(GetComponentInParent<AIMovement>() != null && GetComponentInParent<AIMovement>().teamP == true)
        {
            cursor1.enabled = false;
            cursor2.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = rotation;
    }
}
