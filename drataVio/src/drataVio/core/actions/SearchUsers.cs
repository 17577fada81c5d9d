/*
 * Searches users by name from a button, paged by offset, returning a chunk size and the matching
 * profiles as IUserProfileable.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions
{
    public sealed class SearchUsers : AbstractUserAction<SearchUsers.Result>
    {
        public SearchUsers(ActionButton button, string searchTerm, int offset = 0) : base("searchUsers", button,
            HttpMethod.Get)
        {
            AddField("name", searchTerm);
            AddField("offset", offset);
        }

        public class Result : AResult
        {
            public int chunkSize;
            public IUserProfileable[] users;
        }
    }
}
