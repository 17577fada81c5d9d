/*
 * Asks, from a button, for user suggestions that match a search term while leaving out the given
 * users.
 */
using System.Linq;
using drataVio.models.profiles;
using System.Collections.Generic;

namespace drataVio.core.actions
{
    public sealed class GetSuggestions : AbstractUserAction<GetSuggestions.Result>
    {
        public GetSuggestions(
            ActionButton button,
            string searchTerm,
            IEnumerable<IUserProfile> excluded) : base("getSuggestions", button, HttpMethod.Get)
        {
            AddField("name", searchTerm);
            // Only the user IDs are kept, sent as one JSON-serialized list; Select throws at once
            // if excluded is null.
            AddField("excluded", JsonHelper.Serialize(excluded.Select(v => v.userID)));
        }

        public class Result : AResult
        {
            public IUserProfile[] suggestions;
        }
    }
}
