/*
 * Sends resendEmailVerification for the given email address, triggered from a button.
 */
namespace drataVio.core.actions
{
    public class ResendEmailVerification : AbstractUserAction<DefaultResult>
    {
        public ResendEmailVerification(ActionButton button, string email) : base("resendEmailVerification", button)
        {
            AddField("email", email);
        }
    }
}
