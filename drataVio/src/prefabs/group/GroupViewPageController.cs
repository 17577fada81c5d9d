/*
 * Shows another group's profile by passing the same group object to each info section. While open,
 * if the viewer's own group changes and has the shown group's ID, the window is replaced by the
 * viewer's own group page.
 */
using drataVio.models;
using drataVio.models.profiles;
using prefabs.ui.fullscreenWindow.group;

namespace prefabs.group
{
	public class GroupViewPageController : FullscreenWindow
	{
		public GroupProfileInfo profileInfo;
		public GroupMembersInfo membersInfo;
		public GroupWarInfo groupWarInfo;
		public GroupApplicationHandler applicationHandler;
		public GroupAchievementsInfo achievementsInfo;
		public GroupHappeningWins groupHappeningInfo;

		private int _groupID;

		public void Init(IGroupProfileable group)
		{
			_groupID = group.groupID;

			profileInfo.Init(group);
			membersInfo.InitForOtherGroups(group);
			groupWarInfo.Init(group);
			applicationHandler.Init(group);
			achievementsInfo.Init(group);
			groupHappeningInfo.Init(group);
			
			Group.Changed += OnGroupChanged;
		}

		private void OnDisable()
		{
			Group.Changed -= OnGroupChanged;
		}

		private void OnGroupChanged()
		{
			// Matches only when the viewer's current group is the group on display.
			if (Models.group.groupID == _groupID)
			{
				Fullscreen.ShowIgnoringHistory<GroupPageController>((p => { p.ShowMyGroup(); }));
			}
		}
	}
}
