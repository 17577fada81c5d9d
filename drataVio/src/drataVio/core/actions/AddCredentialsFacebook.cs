/*
 * Sends a Facebook token for the addCredentialsFacebook action without any button to lock, and
 * reports a facebook sign-up only when the reply's accountStatus equals "connected".
 */
namespace drataVio.core.actions
{
    public sealed class AddCredentialsFacebook : AbstractAction<AddCredentialsFacebook.Result>
    {
        public AddCredentialsFacebook(string facebookToken)
            : base("addCredentialsFacebook")
        {
            AddField("facebookToken", facebookToken);
        }

        protected override void OnSuccess(Result result)
        {
            if (result.accountStatus == "connected")
            {
                FirebaseHelper.FireSignUp("facebook");
            }
        }

        public sealed class Result : AResult
        {
            public string accountStatus;
        }
    }
}
