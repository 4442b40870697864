/*
 * Moves an agent character. Move faces the character along the horizontal part of the world move
 * and sets the Rigidbody's horizontal velocity to it, keeping the vertical velocity; the move is
 * kept in moveInput (AIMovement reads it to predict this character). While stay is set, the
 * character stands still.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    public bool stay;
    public Vector3 moveInput;
    private Rigidbody rigid;

    void Start()
    {
        rigid = GetComponent<Rigidbody>();
    }

    public void Move(Vector3 move)
    {
        if (stay)
            move = Vector3.zero;

        moveInput = move;
        Vector3 look = new Vector3(move.x, 0, move.z);
        if (look != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(look);
        rigid.velocity = new Vector3(move.x, rigid.velocity.y, move.z);
    }
}
