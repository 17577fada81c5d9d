/*
 * Fetches one group by its ID and returns it as a GroupProfileable.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class GetGroup : AbstractAction<GetGroup.Result>
    {
        public GetGroup(int groupID) : base("getGroup", HttpMethod.Get)
        {
            AddField("groupID", groupID);
        }

        public class Result : AResult
        {
            public GroupProfileable group;
        }
    }
}
