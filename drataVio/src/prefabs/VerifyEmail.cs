/*
 * Shows the verify-email text with the user's address while enabled, and hides the window as soon
 * as a user change shows that verification is no longer needed.
 */
using drataVio.models;
using UnityEngine.UI;

namespace prefabs
{
    public class VerifyEmail : FullscreenWindow
    {
        public Text text;

        private void OnEnable()
        {
            User.Changed += OnUserChanged;
            text.text = Models.i18n.Get("verifyEmail.text", "email", Models.user.email);
        }

        private void OnDisable()
        {
            User.Changed -= OnUserChanged;
        }

        private void OnUserChanged()
        {
            if (!Models.user.needsVerification)
            {
                Hide();
            }
        }
    }
}
