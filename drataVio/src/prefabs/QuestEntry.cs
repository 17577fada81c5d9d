/*
 * One row of the quest list, filled by the scroller through SetData. The row caches the quest and
 * its config, then redraws the background, icon, title, countdown, objectives, progress bar and
 * reward. Daily quests get a countdown timer, which is swapped on each refresh and released on
 * disable. The track and claim buttons each run an action. Each click is ignored while the other
 * button is not interactable.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using prefabs.ui.overlay.animated;
using UnityEngine;
using UnityEngine.UI;
using UE = UnityEngine.EventSystems;
using User_UserQuest = drataVio.models.User.UserQuest;

namespace prefabs {

	public class QuestEntry : InfiniteScroller<User_UserQuest>.Entry {
		public Image bg;
		public Image icon;
		public Image newMarker;
		public Text title;
		public QuestObjective[] objectives;
		public Slider progress;
		public Text progressText;
		public Text countdown;
		public QuestReward reward;
		public Button trackingButton;

		User_UserQuest _quest;
		Constants.Quest _questCon;
		TimerController.Timer _timer;

		/// <summary>
		/// Tracked quests get a faint green tint; all others a translucent black.
		/// </summary>
		static readonly Color _normalBg = new Color32(0, 0, 0, 96);
		static readonly Color _trackedBg = new Color32(0, 170, 61, 32);

		private void OnDisable() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		public override void SetData(User_UserQuest data) {
			_quest = data;
			// The config is looked up once here, and every Refresh method reads the cached
			// _questCon.
			_questCon = _quest.GetCon();

			RefreshView();
		}

		private void RefreshView() {
			RefreshBg();
			RefreshIcon();
			RefreshTitle();
			RefreshCountdown();
			RefreshObjectives();
			RefreshProgress();
			RefreshReward();
		}

		private void RefreshBg() => bg.color = _quest.IsTracked() ? _trackedBg : _normalBg;

		private void RefreshIcon() {
			icon.sprite = _questCon.GetIcon();
			newMarker.SetActive(_quest.isNew);
		}

		private void RefreshTitle() {
			string daily = string.Empty;

			if (_questCon.isDaily) {
				daily += ("[" + Models.i18n.Get("dailyQuest") + "] ").Color("#CCCCCC").Italic();
			}

			title.text = daily + _questCon.GetTitle();
		}

		private void RefreshObjectives() {
			int index = 0;
			// Fills as many slots as both the prefab and the quest have. Example: with 3 slots and
			// 2 objectives, slots 0 and 1 are filled and the second loop hides slot 2. Objectives
			// beyond the slot count are not shown.
			for (int num = Math.Min(objectives.Length, _quest.objectives.Length); index < num; index++) {
				objectives[index].SetData(_quest.objectives[index]);
			}
			for (; index < objectives.Length; index++) {
				objectives[index].Hide();
			}
		}

		private void RefreshReward() => reward.SetData(_quest);

		private void RefreshCountdown() {
			countdown.SetActive(_questCon.isDaily);

			// SetData can run again on the same row, so any earlier timer is dropped before a new
			// one is made.
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			if (_questCon.isDaily) {
				// Daily quests must carry dtEnd, because Value throws when it is null.
				DateTime timerEnd = _quest.dtEnd.Value;
				_timer = TimerController.RegisterTimer(timerEnd, OnCountdownTick);
				// Called once directly so the text is filled before the first tick. Example: 90
				// minutes left passes 5400 seconds.
				OnCountdownTick((timerEnd - drataVio.App.ServerNow).TotalSeconds);
			}
		}

		private void OnCountdownTick(double remaining) => countdown.text = Models.i18n.Get("dailyRemaining", "remaining", Utilities.FormatTime(remaining).Color("#00AA3D").Bold());

		private void RefreshProgress() {
			// && binds tighter than ||. The bar shows for a single objective that requires more
			// than one unit, or for quest ID 53; both cases read objectives[0].
			bool showProgress = _quest.objectives.Length == 1 && _quest.objectives[0].required > 1 || _quest.questID == 53;

			progress.SetActive(showProgress);

			if (showProgress) {
				User_UserQuest.QuestObjective obj = _quest.objectives[0];

				progress.maxValue = obj.required;
				progress.value = obj.progress;

				// Progress keeps up to two decimals and the required count keeps none. Example:
				// 1234.5 of 5000 shows 1,234.5/5,000 under an English culture.
				progressText.text = obj.progress.ToString("#,0.##") + "/" + obj.required.ToString("N0");
			}
		}


		public void OnTrackQuestClick() {
			// Ignored while the claim button is shown but not interactable.
			if (reward.claimButton.gameObject.activeSelf && !reward.claimButton.interactable) {
				return;
			}

			new TrackQuest(new ActionButton(new[] { this.trackingButton }), _quest.questID).Run();
		}

		public void OnClaimRewardClick() {
			// Ignored while the tracking button is not interactable.
			if (!this.trackingButton.interactable) {
				return;
			}

			// On success, the granted reward is shown in the animated overlay.
			new ClaimQuestReward(new ActionButton(new[] { this.reward.claimButton }), _quest.questID).Run(result => {
				AnimatedOverlay.Show(result.reward);
			});
		}
	}

}
