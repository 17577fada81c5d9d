/*
 * Adds IsMyUserOrGroup to ranking entries. One shared selector visits the entry and reports
 * IsMyUser for a user entry or IsMyGroup for a group entry.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public static class GetRankingHelpers
    {
        private static readonly MyUserOrGroupSelector myUserOrGroupSelector = new MyUserOrGroupSelector();

        public static bool IsMyUserOrGroup(this GetRanking.IRankProfile profile)
        {
            return myUserOrGroupSelector.Select(profile);
        }

        private class MyUserOrGroupSelector : GetRanking.IRankProfileView
        {
            private bool result = false;

            public bool Select(GetRanking.IRankProfile profile)
            {
                // Accept dispatches to one of the Visit methods below, which writes the answer
                // into result before it is read back here.
                profile.Accept(this);
                return this.result;
            }

            public void Visit(GetRanking.UserRankProfile profile)
            {
                this.result = profile.IsMyUser();
            }

            public void Visit(GetRanking.GroupRankProfile profile)
            {
                this.result = profile.IsMyGroup();
            }
        }
    }
}
