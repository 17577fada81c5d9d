/*
 * Quest list window. While enabled, it redraws the list on each user-model change and mirrors the
 * quest-tracking setting in its on and off images. On disable it removes both listeners and, if
 * any quests are unread, marks them read. When the user has no quests, Refresh shows a hint
 * instead of the scroller.
 */
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using User_UserQuest = drataVio.models.User.UserQuest;

namespace prefabs {

	public class Quests : FullscreenWindow {

		public QuestScroller questScroller;
		public GameObject noQuestsHint;

		public Image trackingOn;
		public Image trackingOff;


		private void OnEnable() {
			Models.AddListener(Models.Types.user, Refresh);
			Settings.QUEST_TRACKING.Changed += SetTracking;
			// Applied once directly so the images match the current value before any change
			// arrives.
			SetTracking(Settings.QUEST_TRACKING.IsEnabled());
		}

		private void OnDisable() {
			Models.RemoveListener(Refresh);
			Settings.QUEST_TRACKING.Changed -= SetTracking;

			// Clear the "New" marker after the user saw the quests.
			if (Models.user.numUnreadQuests > 0) {
				new drataVio.core.actions.MarkQuestsRead().Run();
			}
		}


		private void Refresh() {
			if (Models.user.quests.Length == 0) {
				noQuestsHint.SetActive(true);
				questScroller.SetActive(false);
			}
			else {
				noQuestsHint.SetActive(false);
				questScroller.SetData(SortQuests(Models.user.quests));
				questScroller.SetActive(true);
			}
		}

		private User_UserQuest[] SortQuests(IEnumerable<User_UserQuest> quests) {
			// Order is completed quests first, then daily before others, then higher progress,
			// with quest ID as the tie-break. Example: two incomplete non-daily quests at equal
			// progress are listed by ascending ID.
			return quests
				.OrderByDescending(x => x.completed)
				.ThenByDescending(x => x.GetCon().isDaily)
				.ThenByDescending(x => x.GetProgress())
				.ThenBy(x => x.questID)
				.ToArray();
		}


		private void SetTracking(bool isEnabled) {
			trackingOn.SetActive(isEnabled);
			trackingOff.SetActive(!isEnabled);
		}

		public void OnToggleTrackingClick() {
			Sound.BUTTON.Play();
			Settings.QUEST_TRACKING.ToggleValue();
		}
	}

}
