/*
 * Requests the battles that are open for revenge for the current user, whose ID is read from
 * Models.user at build time; each entry adds the end of its revenge window to GetBattles.AEntry.
 */
using drataVio.models;
using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
    public sealed class GetPossibleRevenges : AbstractAction<GetPossibleRevenges.Result>
    {
        public GetPossibleRevenges() : base("getPossibleRevenges", HttpMethod.Get)
        {
            AddField("userID", Models.user.userID);
        }

        public sealed class Entry : GetBattles.AEntry
        {
            public DateTime dtRevengeEnd;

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
