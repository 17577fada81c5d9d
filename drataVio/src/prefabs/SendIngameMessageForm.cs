/*
 * Lets the player write a message to one recipient and closes itself when done. Entries create the
 * form and set the recipient with SetData. The form destroys its own game object on cancel, on an
 * empty message, or once the send succeeds.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class SendIngameMessageForm : MonoBehaviour
    {
        public InputField message;
        public Button sendMessage;
        
        private IUserProfile _recipient;

        public void SetData(IUserProfile recipient)
        {
            _recipient = recipient;
        }
        
        public void OnSubmitMessageClick()
        {
            scene.audio.Sound.BUTTON.Play();
            string msg = message.text.Trim();
            // A message of only spaces counts as empty and closes the form without sending.
            if (string.Empty.Equals(msg))
            {
                CancelMessage();
                return;
            }

            // The form is destroyed only in the success callback.
            new SendMessage(new ActionButton(sendMessage), _recipient, msg)
                .Run(_ => { CancelMessage(); });
        }

        public void OnCancelMessageClick()
        {
            scene.audio.Sound.BUTTON.Play();
            CancelMessage();
        }
        
        private void CancelMessage()
        {
            Destroy(gameObject);
        }
    }
}
