/*
 * Extension and static helpers for group profiles: membership checks against the current user's
 * group, display text, edit rights and opening the right group page. DisplayProfile uses the
 * object directly if it is a full profile, else opens the user's own group or fetches the group by
 * ID.
 */
using System.Linq;

namespace drataVio.models.profiles
{
	public static class GroupHelpers
	{
		public static bool IsMyGroup(this IGroupProfile group)
		{
			// hasGroup comes first, so Models.group's ID is only compared when the user has a
			// group.
			return Models.user.hasGroup && group.groupID == Models.group.groupID;
		}

		public static bool IsBoss(this IGroupProfile group)
		{
			return group.IsMyGroup() && Models.group.GetBossID() == Models.user.userID;
		}

		public static string GroupText(this IGroupProfile group)
		{
			if (!string.IsNullOrEmpty(group.tag))
			{
				// e.g. tag ABC and name Foo give "[ABC] Foo"; a null or empty tag gives only the
				// name.
				return "[" + group.tag + "] " + group.name;
			}

			return group.name;
		}

		public static void DisplayProfile(this IGroupProfile group)
		{
			IGroupProfileable profileable = group as IGroupProfileable;
			if (profileable != null)
			{
				ShowProfileWindow(profileable);
			}
			else
			{
				DisplayProfile(group.groupID);
			}
		}

		public static bool CanEditGroup(this IGroupProfile group)
		{
			if (!group.IsMyGroup()) { return false; }

			Group.Member thisMember;
			// Boss or vice of the user's own group; false if the user is missing from its member
			// list.
			return Models.group.members.TryGetValue(Models.user.userID, out thisMember) && (thisMember.boss || thisMember.vice);
		}

		// specific for groupProfileable
		public static int GetBossID(this IGroupProfileable group)
		{
			// First throws if no member is marked boss.
			return group.members.Values.First(v => v.boss).userID;
		}

		// static helper methods (should be modalities of another view-controller/controller)
		public static void DisplayProfile(int groupID)
		{
			// Non-positive IDs are ignored.
			if (groupID <= 0) { return; }

			if (Models.user.hasGroup && Models.group.groupID == groupID)
			{
				ShowProfileWindow(Models.group);
			}
			else
			{
				// Other groups are fetched first, and the page opens in the action's callback.
				new core.actions.GetGroup(groupID).Run(result => ShowProfileWindow(result.group));
			}
		}

		public static void ShowProfileWindow(IGroupProfileable group)
		{
			if (group.IsMyGroup())
			{
				prefabs.Fullscreen.Show<prefabs.group.GroupPageController>(p => p.ShowMyGroup());
			}
			else
			{
				prefabs.Fullscreen.Show<prefabs.group.GroupViewPageController>(p => p.Init(group));
			}
		}
	}

}
