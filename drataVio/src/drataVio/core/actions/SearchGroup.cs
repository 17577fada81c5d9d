/*
 * Searches groups by name from a button, one page per offset, and returns GroupScoreProfile
 * entries, which add a score to GroupProfile.
 */
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class SearchGroup : AbstractUserAction<SearchGroup.Result>
    {
        /// <summary>
        /// Handed to the base constructor to pair the name groupScore with GroupScoreProfile;
        /// unlike GetRanking's mappings it is private to this action.
        /// </summary>
        private static readonly Dictionary<string, System.Type> ADDITIONAL_MAPPINGS = new Dictionary<string, System.Type>
        {
            {"groupScore", typeof(GroupScoreProfile)}
        };

        public SearchGroup(ActionButton button, string searchTerm, int offset = 0) : base("searchGroups", button,
            HttpMethod.Get, ADDITIONAL_MAPPINGS)
        {
            AddField("name", searchTerm);
            AddField("offset", offset);
        }

        public class GroupScoreProfile : GroupProfile
        {
            public int score;
        }

        public class Result : AResult
        {
            public GroupScoreProfile[] groups;
            public int chunkSize;
        }
    }
}
