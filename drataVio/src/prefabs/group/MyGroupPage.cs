/*
 * Shows the current user's group: profile, members, wars, achievements, happening wins, the motd
 * and the searching-for-members toggle. Everything is redrawn from Models.group on each group
 * change event while the page is enabled. If the user has no group, the group page opens on its
 * search view without a history entry.
 */
using UnityEngine;
using UnityEngine.UI;
using prefabs;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using prefabs.ui.fullscreenWindow.group;

namespace prefabs.group
{
	public class MyGroupPage : AFullscreenSubpage
	{
		public GroupProfileInfo			profileInfo;
		public GroupMembersInfo			membersInfo;
		public GroupWarInfo				groupWarInfo;
		public GroupAchievementsInfo	achievementsInfo;
		public GroupHappeningWins    groupHappeningInfo;
		public Text						motd;

		[Header("MemberConfig")]
		public Button					searchingButton;
		public Image					searchingYes;
		public Image					searchingNo;
		public GameObject				noMemberHint;


		public void OnEnable()
		{
			ChangeEventSource<Group>.Changed += Refresh;
		}

		private void OnDisable()
		{
			ChangeEventSource<Group>.Changed -= Refresh;
		}

		private void Refresh()
		{
            if (!Models.user.hasGroup)
            {
                Fullscreen.ShowIgnoringHistory<GroupPageController>(p => p.ShowSearch());
            }
            
            // Runs after the no-group check too, so it reads Models.group in either case.
            profileInfo.Init(Models.group);
            membersInfo.InitForMyGroup();
            groupWarInfo.Init(Models.group);
			achievementsInfo.Init(Models.group);
		    groupHappeningInfo.Init(Models.group);

			// An empty or null motd shows a localized placeholder in italics.
			if (string.IsNullOrEmpty(Models.group.motd))
			{
				motd.text		= Models.i18n.Get("group.motd").Italic();
			}
			else
			{
				motd.text		= Models.group.motd;
			}

			// Only users who may edit the group see the toggle. Its target graphic is set to
			// whichever image is visible, so button tinting applies to that image.
			searchingButton.SetActive(GroupHelpers.CanEditGroup(Models.group));
			searchingButton.targetGraphic = (Models.group.searching ? searchingYes : searchingNo);
			searchingYes.SetActive(Models.group.searching);
			searchingNo.SetActive(!Models.group.searching);

			// The hint appears only when the group has exactly one member and no applicants.
			noMemberHint.SetActive(Models.group.members.Count == 1 && Models.group.applicants.Length == 0);
		}

		public override string GetTitle()
		{
			return GroupHelpers.GroupText(Models.group);
		}

		/// <summary>
		/// Yes sets searching to "1" and no sets it to "0". Each branch returns early when the
		/// group is already in that state, so answering the way things already are sends no
		/// request.
		/// </summary>
		public void OnSetSearchingClick()
		{
			Dialog.YesNo(Models.i18n.Get("group.searching.title"), Models.i18n.Get("group.searching.text"),
				() =>
				{
					if (drataVio.models.Models.group.searching) return;
					ModifyGroup act = new ModifyGroup(new ActionButton(searchingButton), "searching", "1");
					act.Run();
				},
				() =>
				{
					if (!drataVio.models.Models.group.searching) return;
					ModifyGroup act = new ModifyGroup(new ActionButton(searchingButton), "searching", "0");
					act.Run();
				});
		}
	}
}
