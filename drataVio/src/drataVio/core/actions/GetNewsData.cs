/*
 * Requests the news screen data: the current news item, a list of hall-of-fame users and one group
 * war summary with winner and loser as strings.
 */
using drataVio.models;
using drataVio.models.profiles;
using System;

namespace drataVio.core.actions
{
    public sealed class GetNewsData : AbstractAction<GetNewsData.Result>
    {
        public GetNewsData() : base("getNewsData", HttpMethod.Get)
        {
        }

        public sealed class News
        {
            public string title;
            public string message;
            public DateTime? dt;

            public bool IsEmpty()
            {
                // True only when title, message and date are all absent, so an item carrying only
                // a date is not empty.
                return title == null && message == null && !dt.HasValue;
            }
        }

        public sealed class GroupWarStripped
        {
            public DateTime dtEnd;
            public int duration;
            public string winner;
            public string loser;
        }

        public sealed class Result : AResult
        {
            public News news;
            public UserProfile[] hofUsers;
            public GroupWarStripped groupWar;
        }
    }
}
