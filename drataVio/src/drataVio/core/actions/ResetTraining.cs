/*
 * Sends resetTraining from a button with the reset type string as the type field.
 */
namespace drataVio.core.actions
{
    public sealed class ResetTraining : AbstractUserAction<DefaultResult>
    {
        public ResetTraining(ActionButton button, string resetType) : base("resetTraining", button)
        {
            AddField("type", resetType);
        }
    }
}
