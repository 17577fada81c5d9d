/*
 * Sends leaveGroup from a button, with no fields added.
 */
namespace drataVio.core.actions
{
    public sealed class LeaveGroup : AbstractUserAction<DefaultResult>
    {
        public LeaveGroup(ActionButton button) : base("leaveGroup", button)
        {
        }
    }
}
