/*
 * Sends markApplicationsRead with no fields and expects the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkApplicationsRead : AbstractAction<DefaultResult>
    {
        public MarkApplicationsRead() : base("markApplicationsRead")
        {
        }
    }
}
