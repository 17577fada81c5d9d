/*
 * Loads the posts of one message thread from the given offset, triggered by a button, and returns
 * them as Post objects.
 */
using drataVio.models.messaging;

namespace drataVio.core.actions
{
    public sealed class GetThread : AbstractUserAction<GetThread.Result>
    {
        public GetThread(ActionButton button, int threadID, int offset = 0) : base("getThread", button, HttpMethod.Get)
        {
            AddField("threadID", threadID);
            AddField("offset", offset);
        }

        public class Result : AResult
        {
            public Post[] thread;
        }
    }
}
