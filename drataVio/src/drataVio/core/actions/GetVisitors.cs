/*
 * Lists the visitors of the decoration with the given ID, each paired with the time of the visit.
 */
using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
    public sealed class GetVisitors : AbstractAction<GetVisitors.Result>
    {
        public GetVisitors(int decorationID) : base("getVisitors", HttpMethod.Get)
        {
            AddField("decorationID", decorationID);
        }

        public sealed class VisitorEntry
        {
            public DateTime dt;
            public IUserProfileable visitor;
        }

        public sealed class Result : AResult
        {
            public VisitorEntry[] visitors;
        }
    }
}
