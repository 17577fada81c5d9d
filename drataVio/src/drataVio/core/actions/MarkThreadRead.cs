/*
 * Sends markThreadRead for the thread with the given ID, expecting the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkThreadRead : AbstractAction<DefaultResult>
    {
        public MarkThreadRead(int threadID) : base("markThreadRead")
        {
            AddField("threadID", threadID);
        }
    }
}
