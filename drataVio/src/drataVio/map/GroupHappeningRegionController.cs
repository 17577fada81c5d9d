/*
 * Keeps the group happening map region in step with the shared model. While enabled it listens for
 * All.Changed, and each change re-reads Models.all.groupHappening and picks a display mode from
 * its phase. Warmup and active phases also show a countdown to dtEnd, driven by a timer that is
 * dropped before every refresh. A click records a client quest objective, then opens the dialog,
 * window or ranking page for the current phase.
 */
using drataVio.core;
using prefabs;
using prefabs.rankings;
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace drataVio.map
{
	public class GroupHappeningRegionController : ARegionController
	{
		public GameObject icon;
		public Text countdown;

		/// <summary>
		/// Only one countdown timer is held at a time: each Refresh deregisters this one before it
		/// may register another.
		/// </summary>
		private TimerController.Timer _timer;

		/// <summary>
		/// Preset region color, icon and countdown visibility, one per happening phase;
		/// hasCountdown stays false for DEFAULT and COOLDOWN.
		/// </summary>
		private class DisplayMode
		{
			public Color color { get; private set; }
			public bool hasIcon { get; private set; }
			public bool hasCountdown { get; private set; }
			public static DisplayMode DEFAULT = new DisplayMode
			{
				color = MapColors.happeningDefault,
				hasIcon = true,
			};
			public static DisplayMode WARMUP = new DisplayMode
			{
				color = MapColors.happeningWarmup,
				hasIcon = true,
				hasCountdown = true,
			};
			public static DisplayMode ACTIVE = new DisplayMode
			{
				color = MapColors.happeningActive,
				hasIcon = true,
				hasCountdown = true,
			};
			public static DisplayMode COOLDOWN = new DisplayMode
			{
				color = MapColors.happeningCooldown,
				hasIcon = true,
			};
		}

		void OnEnable()
		{
			// Subscribed only while enabled and removed again in OnDisable, so a disabled region
			// gets no refreshes.
			All.Changed += OnAllChanged;
		}

		void OnDisable()
		{
			All.Changed -= OnAllChanged;
		}

		void OnAllChanged()
		{
			Refresh(Models.all.groupHappening);
		}

		void Refresh(All.Happening happening)
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
			
			if (happening == null)
			{
				SetDisplayMode(DisplayMode.DEFAULT);
			}
			else if (happening.IsWarmup())
			{
				// Sets the text now from the seconds left, e.g. 90 when dtEnd is 90 s after server
				// now, before the registered timer takes over updates.
				UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				_timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.WARMUP);
			}
			else if (happening.IsActive())
			{
				UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				_timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.ACTIVE);
			}
			else if (happening.IsCooldown())
			{
				SetDisplayMode(DisplayMode.COOLDOWN);
			}
			else
			{
				SetDisplayMode(DisplayMode.DEFAULT);
			}
		}

		void SetDisplayMode(DisplayMode mode)
		{
			region.SetColor(mode.color);
			icon.SetActive(mode.hasIcon);
			countdown.SetActive(mode.hasCountdown);
		}

		void UpdateCountdown(double remaining)
		{
			countdown.text = Utilities.FormatTime(remaining);
		}

		public void HandleClick()
		{
			All.Happening happening = Models.all.groupHappening;

			// Quest progress is recorded on every click, before and regardless of the happening's
			// phase.
			Models.user.HandleClientQuestProgress(User.UserQuest.QuestObjective.ClientObjective.TEXAS);
			if (happening == null)
			{
				Dialog.Ok(Models.i18n.Get("happening.inactive.title"), Models.i18n.Get("group.happening.inactive.text"));
			}
			else if (happening.IsWarmup())
			{
				Window.Show<GroupHappeningWarmupPage>();
			}
			else if (happening.IsActive())
			{
				// Active and cooldown both open the group happening ranking; a happening in none
				// of the checked phases does nothing on click.
				Fullscreen.Show<RankingPageController>(p => p.ShowHappening(models.types.Ranking.GroupHappening));
			}
			else if (happening.IsCooldown())
			{
				Fullscreen.Show<RankingPageController>(p => p.ShowHappening(models.types.Ranking.GroupHappening));
			}
		}

	}
}
