/*
 * Fetches the revenge data for the battle with the given ID as one Revenge object.
 */
using Assets.scripts.models;

namespace drataVio.core.actions
{
    public sealed class GetRevengeOpponent : AbstractAction<GetRevengeOpponent.Result>
    {
        public GetRevengeOpponent(int battleID) : base("getRevengeOpponent", HttpMethod.Get)
        {
            AddField("battleID", battleID);
        }

        public sealed class Result : AResult
        {
            public Revenge revenge;
        }
    }
}
