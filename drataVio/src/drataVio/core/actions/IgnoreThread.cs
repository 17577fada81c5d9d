/*
 * Sends setIgnoreThread from a button to set or clear the ignore flag of one thread.
 */
namespace drataVio.core.actions
{
    public class IgnoreThread : AbstractUserAction<DefaultResult>
    {
        public IgnoreThread(ActionButton button, int threadID, bool doIgnore) : base("setIgnoreThread", button)
        {
            AddField("threadID", threadID);
            // The flag is sent as 1 or 0 rather than as a bool.
            AddField("ignoreThread", doIgnore ? 1 : 0);
        }
    }
}
