/*
 * Sends markQuestsRead with no fields and expects the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkQuestsRead : AbstractAction<DefaultResult>
    {
        public MarkQuestsRead() : base("markQuestsRead")
        {
        }
    }
}
