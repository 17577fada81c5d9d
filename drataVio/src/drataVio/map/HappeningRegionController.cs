/*
 * Colours a map region and toggles its icon and countdown label to match the phase of the current
 * happening, and sends clicks on the region to a dialog or page for that phase. Updates come from
 * the All.Changed event while the component is enabled. Each refresh cancels any running countdown
 * timer before it picks a display mode, so _timer holds at most one timer. The warmup and active
 * phases show a countdown to dtEnd, driven by TimerController; cooldown shows only the icon.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.core;
using drataVio.models;

namespace drataVio.map {
	public class HappeningRegionController : ARegionController {
		/// <summary>
		/// Presets of colour plus icon and countdown visibility. Flags left unset stay false, so
		/// DEFAULT hides both and COOLDOWN shows the icon without a countdown.
		/// </summary>
		private class DisplayMode {
			public static DisplayMode DEFAULT = new DisplayMode() {
				color = MapColors.happeningDefault
			};
			public static DisplayMode WARMUP = new DisplayMode() {
				color = MapColors.happeningWarmup,
				hasIcon = true,
				hasCountdown = true
			};
			public static DisplayMode ACTIVE = new DisplayMode() {
				color = MapColors.happeningActive,
				hasIcon = true,
				hasCountdown = true
			};
			public static DisplayMode COOLDOWN = new DisplayMode() {
				color = MapColors.happeningCooldown,
				hasIcon = true
			};

			public Color color { get; private set; }
			public bool hasIcon { get; private set; }
			public bool hasCountdown { get; private set; }
		}

		public GameObject icon;
		public Text countdown;

		private TimerController.Timer _timer;

		private void OnEnable() {
			All.Changed += OnAllChanged;
		}

		private void OnDisable() {
			All.Changed -= OnAllChanged;
		}

		private void OnAllChanged() {
			Refresh(Models.all.happening);
		}

		private void Refresh(All.Happening happening) {
			// Deregister first, so a timer from the previous phase can't keep writing into the
			// label after the phase changes.
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
			if (happening == null) {
				SetDisplayMode(DisplayMode.DEFAULT);
				return;
			}
			if (happening.IsWarmup()) {
				// Write the remaining seconds at once, so the label is current before the first
				// timer callback.
				UpdateCountdown(
					(happening.dtEnd - App.ServerNow).TotalSeconds
				);
				_timer = TimerController.RegisterTimer(
					happening.dtEnd, 
					UpdateCountdown,
					1
				);
				SetDisplayMode(DisplayMode.WARMUP);
				return;
			}
			if (happening.IsActive()) {
				UpdateCountdown(
					(happening.dtEnd - App.ServerNow).TotalSeconds
				);
				_timer = TimerController.RegisterTimer(
					happening.dtEnd, 
					UpdateCountdown,
					1
				);
				SetDisplayMode(DisplayMode.ACTIVE);
				return;
			}
			if (happening.IsCooldown()) {
				SetDisplayMode(DisplayMode.COOLDOWN);
				return;
			}
			// Fallback for a happening that exists but is in none of the three phases.
			SetDisplayMode(DisplayMode.DEFAULT);
		}

		private void SetDisplayMode(DisplayMode mode) {
			region.SetColor(mode.color);
			icon.SetActive(mode.hasIcon);
			countdown.SetActive(mode.hasCountdown);
		}

		private void UpdateCountdown(double remaining) {
			countdown.text = Utilities.FormatTime(remaining);
		}

		public void HandleClick() {
			All.Happening happening = Models.all.happening;
			// Quest progress is reported before any branch, so it counts even when no happening
			// exists; a happening in no known phase opens nothing.
			Models.user.HandleClientQuestProgress(
				User.UserQuest.QuestObjective.ClientObjective.TEXAS
			);
			if (happening == null) {
				Dialog.Ok(
					Models.i18n.Get("happening.inactive.title"), 
					Models.i18n.Get("happening.inactive.text")
				);
				return;
			}
			if (happening.IsWarmup()) {
				prefabs.Window.Show<prefabs.HappeningWarmupPage>();
				return;
			}
			if (happening.IsActive()) {
                prefabs.Fullscreen.Show<prefabs.rankings.RankingPageController>((p) => {
                    p.ShowHappening(models.types.Ranking.Happening);
                });
				return;
			}
			if (happening.IsCooldown()) {
				prefabs.Fullscreen.Show<prefabs.rankings.RankingPageController>((p) => {
					p.ShowHappening(models.types.Ranking.Happening);
				});
				return;
			}
		}
	}
}
