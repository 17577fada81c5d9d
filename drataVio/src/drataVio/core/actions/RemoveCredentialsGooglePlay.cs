/*
 * Sends removeCredentialsGooglePlay from a button; no fields are added.
 */
namespace drataVio.core.actions
{
    public sealed class RemoveCredentialsGooglePlay : AbstractUserAction<DefaultResult>
    {
        public RemoveCredentialsGooglePlay(ActionButton button) : base("removeCredentialsGooglePlay", button)
        {
        }
    }
}
