/*
 * Non-generic InfiniteScroller of user quests with no members of its own; Quests feeds it the
 * sorted quest list.
 */
using User_UserQuest = drataVio.models.User.UserQuest;

namespace prefabs {

	public class QuestScroller : InfiniteScroller<User_UserQuest> {
	}

}
