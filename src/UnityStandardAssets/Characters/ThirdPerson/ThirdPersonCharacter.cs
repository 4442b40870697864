/*
 * Moves the player character for JoystickPlayerController and ThirdPersonUserControl. Move faces
 * the character along the horizontal part of the move and sets the Rigidbody's horizontal
 * velocity to the move times m_MoveSpeedMultiplier (the runner raises it), keeping the vertical
 * velocity; the move is kept in moveInput (AIMovement reads it to predict the player). Crouch and
 * jump are not used: the "Crouching" animator bool belongs to the ball pick-up.
 */
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public float m_MoveSpeedMultiplier = 1f;
        public Vector3 moveInput;
        private Rigidbody m_Rigidbody;

        private void Start()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            moveInput = move;
            Vector3 look = new Vector3(move.x, 0, move.z);
            if (look != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(look);
            Vector3 velocity = move * m_MoveSpeedMultiplier;
            m_Rigidbody.velocity = new Vector3(velocity.x, m_Rigidbody.velocity.y, velocity.z);
        }
    }
}
