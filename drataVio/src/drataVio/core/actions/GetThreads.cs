/*
 * Lists message threads one page at a time from the offset, passing the showIgnored flag along.
 * The reply includes a chunk size.
 */
using drataVio.models.messaging;

namespace drataVio.core.actions
{
    public sealed class GetThreads : AbstractAction<GetThreads.Result>
    {
        public GetThreads(bool showIgnored, int offset = 0) : base("getThreads", HttpMethod.Get)
        {
            AddField("showIgnored", showIgnored);
            AddField("offset", offset);
        }

        public class Result : AResult
        {
            public int chunkSize;
            public Thread[] threads;
        }
    }
}
