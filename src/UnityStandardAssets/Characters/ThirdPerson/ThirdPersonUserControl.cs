/*
 * Turns device tilt into camera-relative movement for the ThirdPersonCharacter on the same object.
 * Update only latches the jump button. FixedUpdate reads the accelerometer, maps it to signed
 * vertical and horizontal values, scales them by sensibility, and passes them with crouch and jump
 * to ThirdPersonCharacter.Move. Nothing moves while Shoot reports a throw.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
namespace UnityStandardAssets.Characters.ThirdPerson
{
    [RequireComponent(typeof (ThirdPersonCharacter))]
    public class ThirdPersonUserControl : MonoBehaviour
    {
        public float sensibility = 9;

        /// <summary>
        /// Divisor for horizontal tilt, which is not clamped: an X of 25 (accelerometer in g, times
        /// 100) gives 0.5, and a full sideways tilt of 100 gives 2.
        /// </summary>
        public float horizontalBase = 50;
        /// <summary>
        /// The vertical reading is capped at this value and then divided by it, so the vertical
        /// result always falls between -1 and 1.
        /// </summary>
        public float vericalBase = 80;
        private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
        private Transform m_Cam;                  // A reference to the main camera in the scenes transform
        private Vector3 m_CamForward;             // The current forward direction of the camera
        private Vector3 m_Move;
        private bool m_Jump;
        private Rigidbody rigid;
        private Shoot shoot;


       

        private void Start()
        {
            if (Camera.main != null)
            {
                m_Cam = Camera.main.transform;
            }
            else
            {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
                // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
            }

            // get the third person character ( this should never be null due to require component )
            m_Character = GetComponent<ThirdPersonCharacter>();
            shoot = GetComponent<Shoot>();
            rigid = GetComponent<Rigidbody>();
        }


        private void Update()
        {
            if (!m_Jump)
            {
                // A button-down lasts one frame and FixedUpdate may not run in that frame, so the
                // press is latched here and cleared only after Move consumes it.
                m_Jump = CrossPlatformInputManager.GetButtonDown("Jump");
            }
        }


        // Fixed update is called in sync with physics
        private void FixedUpdate()
        {
            // While throwing, Move is not called, so a latched jump waits until the throw ends.
            if (shoot.throwing)
                return;



            float X = Input.acceleration.x * 100;
            float Y = Input.acceleration.y * 100;
            float Z = Input.acceleration.z * 100;
            #region old code


            // Neutral tilt: with Y below zero, a Z reading of -75 gives no vertical movement.
            float Vertical = 75;
            bool positiveV = true;

            float convertedValueV = 0;

            // Examples: Y>0 and Z=-90 gives 10+25=35; Y<0 and Z=-60 gives 15 with a negative sign;
            // Y<0 and Z=20 gives 155, clamped below to 80. Any other sign combination, including a
            // zero reading, leaves 0.
            if (Y > 0 && Z < 0)
            {
                positiveV = true;
                convertedValueV = (100 - Mathf.Abs(Z)) + (100 - Mathf.Abs(Vertical));

            }
            else if (Y < 0 && Z < 0)
            {
                positiveV = (Mathf.Abs(Z) > Mathf.Abs(Vertical));
                convertedValueV = Mathf.Abs(Mathf.Abs(Z) - Mathf.Abs(Vertical));

            }
            else if (Y < 0 && Z > 0)
            {
                positiveV = false;
                convertedValueV = Mathf.Abs(Vertical) + (100 - (Mathf.Abs(Mathf.Abs(Z))));
            }


            if (convertedValueV > vericalBase)
            {
                convertedValueV = vericalBase;
            }

            // The sign is applied through the divisor, so 35 becomes 0.4375, and a clamped
            // negative 80 becomes -1.
            convertedValueV = convertedValueV / (vericalBase * (positiveV ? 1 : -1));


            float horizontalConverted = 0;

            horizontalConverted = (Mathf.Abs(X) / horizontalBase) * (X > 0 ? 1 : -1);

            #endregion

        



            // Together the two checks zero both axes when each is under 0.05; the second still
            // passes because the first only cleared the vertical value.
            if (Mathf.Abs(convertedValueV) < 0.05f && Mathf.Abs(horizontalConverted) < 0.05f)
            {
                convertedValueV = 0;
            }

            if (Mathf.Abs(convertedValueV) < 0.05f && Mathf.Abs(horizontalConverted) < 0.05f)
            {
                horizontalConverted = 0;
            }






            horizontalConverted *= sensibility;
            convertedValueV *= sensibility;


            if (convertedValueV == 0 && horizontalConverted == 0)
            {
                // With no input, the Y rotation freeze is added on top of the existing
                // constraints.
                rigid.constraints = GetComponent<Rigidbody>().constraints | RigidbodyConstraints.FreezeRotationY;
            }



            float h = horizontalConverted;
            float v = convertedValueV;
            #region oldcode
            bool crouch = Input.GetKey(KeyCode.C);

            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                m_Move = v * m_CamForward + h * m_Cam.right;
            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v * Vector3.forward + h * Vector3.right;
            }
            #endregion
            // pass all parameters to the character control script
            m_Character.Move(m_Move, crouch, m_Jump);
            m_Jump = false;
        }
    }
}
