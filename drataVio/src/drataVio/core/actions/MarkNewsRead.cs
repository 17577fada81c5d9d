/*
 * Sends markNewsRead with no fields and expects the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkNewsRead : AbstractAction<DefaultResult>
    {
        public MarkNewsRead() : base("markNewsRead")
        {
        }
    }
}
