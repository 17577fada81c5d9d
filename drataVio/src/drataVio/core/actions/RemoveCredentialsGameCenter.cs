/*
 * Sends removeCredentialsGameCenter from a button; no fields are added.
 */
namespace drataVio.core.actions
{
    public sealed class RemoveCredentialsGameCenter : AbstractUserAction<DefaultResult>
    {
        public RemoveCredentialsGameCenter(ActionButton button) : base("removeCredentialsGameCenter", button)
        {
        }
    }
}
