/*
 * Drives a ThirdPersonCharacter from the cross-platform Horizontal and Vertical axes on each
 * physics step, and ignores input while the Shoot component reports a throw.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

public class JoystickPlayerController : MonoBehaviour
{

	Rigidbody body;
	ThirdPersonCharacter m_Character;                               // A reference to the ThirdPersonCharacter on the object
	public bool moved;
	public float moveForce = 5.0f;

	public float sensibility = 9.0f;

	void Start()
    {
		body = GetComponent<Rigidbody>();

		m_Character = GetComponent<ThirdPersonCharacter>();
	}

	void FixedUpdate()
	{
		if (GetComponent<Shoot>().throwing == true)
			return;

		float hMove = CrossPlatformInputManager.GetAxis("Horizontal");
		float vMove = CrossPlatformInputManager.GetAxis("Vertical");

		hMove *= sensibility;
		vMove *= sensibility;

		// With no input, FreezeRotationY is added to the body's existing constraints.
		if (vMove == 0f && hMove == 0f)
			body.constraints = GetComponent<Rigidbody>().constraints | RigidbodyConstraints.FreezeRotationY;

		moved = (vMove != 0f || hMove != 0f);

		// Moves along world forward and right, not relative to the camera; sensibility scales both
		// axes before this point.
		Vector3 move = vMove * Vector3.forward + hMove * Vector3.right;

		m_Character.Move(move, false, false);
	}
}
