/*
 * Sends registerForGroupWar from a button with no fields, expecting the default result.
 */
namespace drataVio.core.actions
{
    public sealed class RegisterForGroupWar : AbstractUserAction<DefaultResult>
    {
        public RegisterForGroupWar(ActionButton button) : base("registerForGroupWar", button)
        {
        }
    }
}
