/*
 * Main menu whose public methods are click handlers that open other windows, external sites, or
 * log out. Imprint and legal pages use the German key when the culture's two-letter language is
 * "de" and the English key otherwise. Logout runs LogoutUser bound to the logout button and quits
 * the app in its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.core.actions;
using scene.audio;
using drataVio;
using prefabs.profile;
using prefabs.battleReports;
using prefabs.rankings;
using prefabs.chat;
using prefabs.settings;
using prefabs.messaging;

namespace prefabs.menu
{
	public class MenuPage : FullscreenWindow
	{
		[SerializeField] public Button logoutButton;

		public void OnShowSupportClick()
		{
			// The menu hides itself before support opens, since support is shown through Window
			// rather than Fullscreen.
			Hide();
			Window.Show<SupportPage>();
		}

		public void OnShowProfileClick()
		{
			UserHelpers.DisplayProfile(Models.user);
		}

		public void OnShowAchievementsClick()
		{
			Fullscreen.Show<AchievementsPageController>();
		}

		public void OnShowBattleReportsClick()
		{
			Fullscreen.Show<BattleReportsPageController>();
		}

		public void OnShowNewsClick()
		{
			Fullscreen.Show<NewsPageController>();
		}

		public void OnShowRankingsClick()
		{
			Fullscreen.Show<RankingPageController>(
				p => p.ShowCurrent()
			);
		}

		public void OnShowFriendlistClick()
		{
			Fullscreen.Show<FriendlistPageController>();
		}

		public void OnShowChatClick()
		{
			Fullscreen.Show<ChatPageController>(
				p => p.ShowCurrentChannel()
			);
		}

		public void OnShowSettingsClick()
		{
			Fullscreen.Show<SettingsPageController>();
		}

		public void OnShowMessagingClick()
		{
			Fullscreen.Show<ThreadListPage>();
		}

		public void OnOpenExternalClick(string type)
		{
			Sound.BUTTON.Play();
			App.OpenExternalSite(type);
		}

		public void OnShowImprintClick()
		{
			Sound.BUTTON.Play();
			// Example: "de" gives "imprint_de", while "fr" or any other language gives
			// "imprint_en".
			App.OpenExternalSite(App.Culture.TwoLetterISOLanguageName == "de" ? "imprint_de" : "imprint_en");
		}

		public void OnShowLegalClick()
		{
			Sound.BUTTON.Play();
			App.OpenExternalSite(App.Culture.TwoLetterISOLanguageName == "de" ? "legal_de" : "legal_en");
		}

		public void OnLogoutClick()
		{
			Sound.BUTTON.Play();

			new LogoutUser(new ActionButton(logoutButton))
				.Run(a => { App.Quit(); });
		}
	}
}
