/*
 * Extension and static helpers for user profiles: checks against the current user, rank icon and
 * text, group text and opening the right profile page. DisplayProfile uses the object directly if
 * it is a full profile, else the current user's model or a profile fetched by ID.
 */
using drataVio.core.actions;
using prefabs;
using prefabs.profile;
using UnityEngine;

namespace drataVio.models.profiles
{
	public static class UserHelpers
	{
		public static bool IsMyUser(this IUserProfile user)
		{
			return user.userID == Models.user.userID;
		}

		public static Sprite RankIcon(this IUserProfile user)
		{
			return Models.con.GetRankSprite(user.rank);
		}

		public static string RankText(this IUserProfile user)
		{
			// Key is built from the rank, e.g. rank 3 reads "rank_3".
			return Models.i18n.Get("rank_" + user.rank);
		}

		public static string GroupText(this IUserProfile user)
		{
			if (user.group != null)
			{
				return user.group.GroupText();
			}
			else
			{
				return Models.i18n.Get("profile.noGroup");
			}
		}

		// just for this model/object/IProfile
		public static void DisplayProfile(this IUserProfile user)
		{
			IUserProfileable profileable = user as IUserProfileable;
			if (profileable != null)
			{
				ShowProfileWindow(profileable);
			}
			else
			{
				DisplayProfile(user.userID);
			}
		}

		// static helper methods (should be modalities of another view-controller/controller)
		public static void DisplayProfile(int userID)
		{
			// Non-positive IDs are ignored.
			if (userID <= 0) { return; }

			if (Models.user.userID == userID)
			{
				ShowProfileWindow(Models.user);
			}
			else
			{
				// Other users are fetched first, and the page opens in the action's callback.
				new core.actions.GetUser(userID).Run(result => ShowProfileWindow(result.user));
			}
		}

		public static void ShowProfileWindow(IUserProfileable user)
		{
			if (user.IsMyUser())
			{
				Fullscreen.Show<MyProfilePageController>();
			}
			else
			{
				Fullscreen.Show<ProfilePageController>(p => p.Init(user));
			}
		}

	}

}
