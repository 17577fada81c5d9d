/*
 * Sends removeCredentialsFacebook from a button; no fields are added.
 */
namespace drataVio.core.actions
{
    public sealed class RemoveCredentialsFacebook : AbstractUserAction<DefaultResult>
    {
        public RemoveCredentialsFacebook(ActionButton button) : base("removeCredentialsFacebook", button)
        {
        }
    }
}
