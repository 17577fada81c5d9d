/*
 * Fills the profile's achievement strip. The title gets a completion count, but only for the
 * player's own user. The user's latest achievements come first at full opacity, then default
 * achievements fill the strip up to three.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;

namespace prefabs.profile
{
	public class ProfileAchievementInfo : MonoBehaviour
	{
		/// <summary>
		/// Fallback achievement ids; their count also sets how many icons the strip holds.
		/// </summary>
		private static readonly int[] _defaultAcv = new[] { 50, 31, 185 };

		public Text acvTitle;
		public GameObject acvContainer;
		public ProfileAchievement acvPrefab;

		public void Refresh(IUserProfileable user)
		{
			acvTitle.text = Models.i18n.Get("profileNewAchievements");

			if (UserHelpers.IsMyUser(user))
			{
				// Counts achievements at their max stage against configured achievements of class
				// "user", shown as "(done/total)".
				acvTitle.text += " (" + Models.user.achievements.Values.Count(v => v.stage == v.GetCon().maxStage) + "/"
				    + Models.con.achievements.Values.Count(v => v.clazz == "user" ) + ")";
			}

			using (var adder = Pool.Adder(acvPrefab))
			{
				int idx = 0;
				foreach (Achievement acv in user.latestAchievements)
				{
					adder.AddTo(acvContainer).SetData(acv.acvID, acv.stage, 1f);
					idx++;
				}
				foreach (int acvID in _defaultAcv)
				{
				    // idx counts icons already added. With one latest achievement, at most two
				    // defaults follow; with three or more, none do.
				    if (idx >= _defaultAcv.Length)
				    {
				        break;
				    }
					// Defaults already shown as latest are skipped, and they are drawn faded at
					// stage 1.
					if (!user.latestAchievements.Any(y => y.acvID == acvID))
					{
						adder.AddTo(acvContainer).SetData(acvID, 1, .35f);
						idx++;
					}

				}
			}
		}
	}
}
