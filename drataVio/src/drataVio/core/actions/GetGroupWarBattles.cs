/*
 * Requests the group war battles for the current user, reading the ID from Models.user when the
 * action is built; entries reuse GetBattles.AExtEntry without adding fields.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public sealed class GetGroupWarBattles : AbstractAction<GetGroupWarBattles.Result>
    {
        public GetGroupWarBattles() : base("getGroupWarBattles", HttpMethod.Get)
        {
            AddField("userID", Models.user.userID);
        }


        public sealed class Entry : GetBattles.AExtEntry
        {

            public Entry()
            {
            }
        }

        public sealed class Result : AResult
        {
            public Entry[] battles;
        }
    }
}
