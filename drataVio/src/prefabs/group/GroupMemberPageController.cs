/*
 * Shows one group member's profile, rank and stats, and lets the viewer change that member's rank,
 * remove them, or leave the group when the member is the viewer. Init stores the member,
 * subscribes to Group.Changed and calls Refresh; the subscription is removed in OnDisable. On each
 * group change the member is looked up again by userID in Models.group, so the page follows fresh
 * data. Refresh fills every label and then calls RefreshRankControls, which sets the toggles and
 * ends in OnToggleSelect to decide whether saving is possible.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;

namespace prefabs.group
{
	using Rights = Group.Rights;

	public class GroupMemberPageController : FullscreenWindow
	{
		[Header("Group")] [SerializeField] public Text groupName;

		[Header("Member")] [SerializeField] public Logo memberIcon;
		[SerializeField] public Image memberRank;
		[SerializeField] public Image memberStatusIcon;
		[SerializeField] public Text memberName;
		[SerializeField] public Text memberSince;
		[SerializeField] public GroupMemberBadge memberBadge;

		[Header("Rank")] [SerializeField] public RankToggle[] rankToggles;
		[SerializeField] public Button saveButton;

		[Header("Leave/Delete")] [SerializeField]
		public Button removeButton;

		[SerializeField] public Text removeText;

		[Header("Stats")] [SerializeField] public Text offensiveUnits;
		[SerializeField] public Text defensiveUnits;
		[SerializeField] public Text lastOnline;
		[SerializeField] public Text gwTotal;
		[SerializeField] public Text gwSectors;
		[SerializeField] public Text gwMvp;
		[SerializeField] public Text gwDangerous;
		[SerializeField] public Text gwActive;

		
		/// <summary>
		/// Member being shown; replaced by the copy from Models.group.members on every group
		/// change, so it must keep the same userID.
		/// </summary>
		private Group.Member _member;

		public void Init(Group.Member member)
		{
			_member = member;
			Group.Changed += OnGroupChanged;
			Refresh();
		}

		private void OnDisable()
		{
			Group.Changed -= OnGroupChanged;
		}

		private void OnGroupChanged()
		{
			// Without a group, Models.group.members is not consulted and the page keeps its last
			// data.
			if (!Models.user.hasGroup)
				return;

			Group.Member m;
			
			// If the member is no longer in the group, nothing is refreshed and the old data stays
			// on screen.
			if (Models.group.members.TryGetValue(_member.userID, out m))
			{
				_member = m;
				Refresh();
			}
		}

		private void Refresh()
		{
			groupName.text = GroupHelpers.GroupText(Models.group);
			memberName.text = _member.name;
			memberIcon.SetData(_member, true);
			memberRank.sprite = _member.RankIcon();
			// Expects dtJoin to have a value; the join date is shown in local time with the
			// culture's short date pattern "d".
			memberSince.text = Models.i18n.Get("group.member.since", "since", _member.dtJoin.Value.ToLocalTime().ToString("d"));
			memberBadge.SetRank(_member.groupRank);
			memberBadge.SetColor(Models.group.image);
			
			RefreshRankControls();
			// Visible for the viewer's own entry, or when the viewer has EDIT_MEMBER and the
			// viewer's rank number is not greater than the member's. Example: viewer 2, member 3
			// shows it; viewer 3, member 2 hides it.
			removeButton.SetActive(_member.IsMyUser() || (Models.group.HasUserRight(Rights.EDIT_MEMBER) && !(Models.user.groupRank > _member.groupRank)));
			removeText.text = _member.IsMyUser() ? Models.i18n.Get("group.leave.title") : Models.i18n.Get("removeMember");
			
			// Icon index 0 is used for online members and index 1 for offline ones.
			var onlineIndex = _member.online ? 0 : 1;
			memberStatusIcon.sprite = Models.con.groupMemberStatusIcons[onlineIndex];

			offensiveUnits.text = _member.stats.offensiveUnits.ToString("N0");
			defensiveUnits.text = _member.stats.defensiveUnits.ToString("N0");
			// Shows "online now" first, then the last online time, and the error text only when no
			// last online time exists.
			if (_member.online)
			{
				lastOnline.text = Models.i18n.Get("group.member.stats.onlineNow");
			}
			else if (_member.stats.lastOnline.HasValue)
			{
				lastOnline.text = Utilities.GetNaturalTime(_member.stats.lastOnline.Value.ToLocalTime());
			}
			else
			{
				lastOnline.text = Models.i18n.Get("group.member.stats.onlineError");
			}

			gwTotal.text = _member.stats.numWars.ToString("N0");
			gwSectors.text = _member.stats.numSectors.ToString("N0");
			gwMvp.text = _member.stats.numBest.ToString("N0");
			gwDangerous.text = _member.stats.numDangerous.ToString("N0");
			gwActive.text = _member.stats.numActive.ToString("N0");
		}

		public void OnDeleteMemberClick()
		{
			Sound.BUTTON.Play();

			if (_member.IsMyUser())
			{
				// The viewer's own entry means leaving the group, with a separate warning text for
				// the boss; the fullscreen is hidden in the action's callback.
				Dialog.YesNo(
					Models.i18n.Get("group.leave.title"),
					(_member.boss ? Models.i18n.Get("group.leaveBoss.text") : Models.i18n.Get("group.leave.text")),
					() =>
					{
						new LeaveGroup(new ActionButton(removeButton))
							.Run(a => { Fullscreen.Hide(); });
					}, null, null);
			}
			else
			{
				Dialog.YesNo(
					Models.i18n.Get("group.dismissMember.title"),
					Models.i18n.Get("group.dismissMember.text", "name", _member.name),
					() =>
					{
						new RemoveMember(new ActionButton(removeButton), _member.userID).Run();
						// The group page is opened right after RemoveMember is started, without
						// waiting for its result.
						Fullscreen.ShowIgnoringHistory<GroupPageController>(p => { p.ShowMyGroup(); });
					}, null, null);
			}
		}

		private void RefreshRankControls()
		{
			// Rank editing needs EDIT_MEMBER, a member rank number at least the viewer's, and more
			// than one member. Example: viewer 1, member 2, five members gives true; viewer 2,
			// member 1 gives false.
			var showRankButton = Models.group.HasUserRight(Rights.EDIT_MEMBER) && _member.groupRank >= Models.user.groupRank && Models.group.numMembers > 1;

			foreach (var rankToggle in rankToggles)
			{
				rankToggle.isOn = (rankToggle.rank == _member.groupRank);
				// Only ranks with a number at least the viewer's can be picked, so a viewer cannot
				// raise anyone above their own rank number.
				rankToggle.interactable = showRankButton && rankToggle.rank >= Models.user.groupRank;
			}

			saveButton.SetActive(showRankButton);

			// Runs after the toggles are set; the member's current rank toggle is on, so Save
			// starts non-interactable.
			OnToggleSelect();
		}

		public void OnToggleSelect()
		{
			saveButton.interactable = GetSelectedRank() != _member.groupRank;
		}

		/// <summary>
		/// Returns the rank of the first toggle that is on, or 0 when none is on.
		/// </summary>
		private int GetSelectedRank()
		{
			foreach (var rankToggle in rankToggles)
			{
				if (rankToggle.isOn)
				{
					return rankToggle.rank;
				}
			}

			return 0;
		}

		public void OnSaveRankClick()
		{
			Sound.BUTTON.Play();

			var selectedRank = GetSelectedRank();

			// A result of 0 means no selection, so nothing is sent; an unchanged rank is also
			// skipped.
			if (selectedRank > 0 && selectedRank != _member.groupRank)
			{
				new ChangeMemberRank(new ActionButton(saveButton), _member.userID, selectedRank).Run();
			}
		}
	}
}
