/*
 * Sends logoutUser from a button, with no fields added.
 */
namespace drataVio.core.actions
{
    public class LogoutUser : AbstractUserAction<DefaultResult>
    {
        public LogoutUser(ActionButton button) : base("logoutUser", button)
        {
        }
    }
}
