/*
 * The on-screen catch button. The host calls SetDownState on pointer down and SetUpState on
 * pointer up. A press while the button is shown (its Image enabled) lets the player of shootScript
 * catch a flying ball until the button is released or hidden; a press while it is hidden does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class ButtonHandler : MonoBehaviour
    {
        public Shoot shootScript;

        public void SetDownState()
        {
            if (GetComponent<Image>().enabled)
                shootScript.canCapture = true;
        }

        public void SetUpState()
        {
            shootScript.canCapture = false;
        }

        private void Update()
        {
            if (!GetComponent<Image>().enabled)
                shootScript.canCapture = false;
        }
    }
}
