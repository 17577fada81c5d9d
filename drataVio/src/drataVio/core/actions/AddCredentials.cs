/*
 * Sends an email for the addCredentials action and, on success, reports an email sign-up through
 * FirebaseHelper; the button is locked meanwhile.
 */
using drataVio.core.serverEvent;
using drataVio.models;

namespace drataVio.core.actions
{
    public class AddCredentials : AbstractUserAction<DefaultResult>
    {

        public AddCredentials(ActionButton button, string email)
            : base("addCredentials", button)
        {
            AddField("email", email);
        }

        protected override void OnSuccess(DefaultResult result)
        {
            FirebaseHelper.FireSignUp("email");
        }
    }
}
