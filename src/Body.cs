/*
 * Turns a hit character into a ragdoll. ragdoll switches off its animation and control scripts,
 * hands physics to the limb rigidbodies and colliders, and pushes the limbs away from the ball.
 * The agente flag picks which controls to stop. For the player it also schedules loseSoudPlay,
 * which pauses the camera's background music and plays the losing sound.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class Body : MonoBehaviour
{
    [Tooltip("RigidBodies of the character")]
    public Rigidbody[] rigidbodies;
    [Tooltip("Body parts colliders")]
    public Collider[] colliders;
    Animator anim;
    /// <summary>
    /// True for computer-run characters and false for the player; it decides which scripts ragdoll
    /// disables and whether the losing sound plays.
    /// </summary>
    public bool agente;
    public GameObject hand;
    public AudioSource loseSound;
    public Texture text;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ragdoll(GameObject ball)
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Animator>().enabled = false;

        if (agente)
        {
            GetComponent<CharacterMovement>().enabled = false;

            if(GetComponent<Shoot>() != null)
            {
                GetComponent<Shoot>().enabled = false;
            }
            if(GetComponent<InitializationScript>() != null)
            {
                GetComponent<InitializationScript>().enabled = false;
            }
            if (GetComponent<AIAgent>() != null)
            {
                GetComponent<AIAgent>().enabled = false;
            }
            if (GetComponent<AIMovement>() != null)
            {
                GetComponent<AIMovement>().enabled = false;
            }
            if (GetComponent<AIPracticeAgent>() != null)
            {
                GetComponent<AIPracticeAgent>().enabled = false;
            }
        }
        else
        {
            // The quarter-second delay goes through a string-named Invoke, so renaming
            // loseSoudPlay would silently stop the call.
            Invoke("loseSoudPlay", 0.25f);
            GetComponent<ThirdPersonUserControl>().enabled = false;
            GetComponent<ThirdPersonCharacter>().enabled = false;
            GetComponent<TouchLogic>().enabled = false;
            GetComponent<Shoot>().enabled = false;
        }
        GetComponent<Animator>().enabled = false;

        this.enabled = false;
        GetComponent<Collider>().enabled = false;

        // The limb colliders take over from the root collider, which is switched off just above.
        foreach (var c in colliders)
        {
            c.enabled = true;
        }
        foreach (var r in rigidbodies)
        {
            r.isKinematic = false;
            if (agente)
            {
                // The force points from the ball to the character, is normalized and is scaled by
                // 2000. A ball at (0,0,0) and a character at (3,0,4) give a force of (1200,0,1600)
                // on every limb.
                Vector3 dif = -ball.transform.position + transform.position;

                dif = dif.normalized;

                r.GetComponent<Rigidbody>().AddForce(dif * 2000);
            }
            else
            {
                // For the player, a null ball leaves the limbs to fall without a push.
                if (ball != null)
                {
                    Vector3 dif = -ball.transform.position + transform.position;

                    dif = dif.normalized;

                    r.GetComponent<Rigidbody>().AddForce(dif * 2000);
                }
            }
        }
        GetComponent<Collider>().enabled = false;
    }

    void loseSoudPlay(){
        // The sound plays only when the main camera carries PersonalCameraScript.
        if (Camera.main.GetComponent<PersonalCameraScript>() != null)
        {
            Camera.main.GetComponent<PersonalCameraScript>().background.Pause();
            loseSound.Play();
        }
    }
}
