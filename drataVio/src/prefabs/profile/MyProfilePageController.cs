/*
 * Runs the player's own profile screen. It refreshes the user, achievement and medal panels on
 * user changes, and the group panel on group changes. It also hosts an inline username editor that
 * swaps two boxes. The remaining handlers play the button sound and open other full-screen pages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.tutorial;
using scene;
using scene.audio;

namespace prefabs.profile
{
	public class MyProfilePageController : FullscreenWindow
	{
		[Header("Edit Username")]
		public GameObject usernameBox;
		public GameObject editUsernameBox;
		public InputField usernameInput;
		public Button saveUsernameButton;

		[Header("Components")]
		public ProfileUserInfo profileUser;
		public ProfileGroupInfo profileGroup;
		public ProfileAchievementInfo profileAchievements;
		public ProfileMedalInfo profileMedals;

		void OnEnable()
		{
			ChangeEventSource<User>.Changed += RefreshUser;
			ChangeEventSource<Group>.Changed += RefreshGroup;
		}

		void OnDisable()
		{
			ChangeEventSource<User>.Changed -= RefreshUser;
			ChangeEventSource<Group>.Changed -= RefreshGroup;
		}

		/// <summary>
		/// Every user change closes the name editor, so an open edit is discarded when user data
		/// refreshes.
		/// </summary>
		private void RefreshUser()
		{
			Feedback.AddTutorialStep(Tutorial.ProfileStep()).MaybeShowTutorial();
			profileUser.Refresh(Models.user);
			profileAchievements.Refresh(Models.user);
			profileMedals.Refresh(Models.user);
			HideNameEditor();
		}

		private void RefreshGroup()
		{
			profileGroup.RefreshGroup(Models.user);
		}

		public void OnEditNameClick()
		{
			Sound.BUTTON.Play();
			ShowNameEditor();
		}

		private void ShowNameEditor()
		{
			// The input starts from the current name, so the user edits it rather than typing it
			// from scratch.
			usernameInput.text = Models.user.name;
			usernameBox.SetActive(false);
			editUsernameBox.SetActive(true);
		}

		public void OnCancelNameEditClick()
		{
			Sound.BUTTON.Play();
			HideNameEditor();
		}

		private void HideNameEditor()
		{
			usernameBox.SetActive(true);
			editUsernameBox.SetActive(false);
		}

		public void OnSaveNameClick()
		{
			Sound.BUTTON.Play();
			SaveUsername();
		}

		private void SaveUsername()
		{
			// Surrounding whitespace is stripped before the length check, so padding does not
			// count toward the limits.
			string username = usernameInput.text.Trim();
			if (!username.CheckLength(drataVio.models.User.MIN_USERNAME_LENGTH, drataVio.models.User.MAX_USERNAME_LENGTH))
			{
				Dialog.Error(Models.i18n.Get("username.minLengthError"));
				return;
			}
			// An unchanged name sends no request; the editor closes in both cases without waiting
			// for the request to finish.
			if (username != Models.user.name)
			{
				new ModifyUser(
					new ActionButton(saveUsernameButton),
					"name",
					username
				).Run();
			}
			HideNameEditor();
		}

		public void SwitchToGroup()
		{
			// Does nothing for a user without a group.
			if (Models.user.hasGroup)
			{
				Fullscreen.Show<group.GroupPageController>();
			}
		}

		public void OnShowAchievementsClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<AchievementsPageController>();
		}

		public void OnShowMedalsClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<MedalsPageController>();
		}

		public void OnEditAvatarClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<AvatarPageController>();
		}

		public void OnEditBikeClick()
		{
			Sound.BUTTON.Play();
			Fullscreen.Show<BikeBuilderPageController>();
		}

		public void OnShowRanksClick()
		{
			Sound.BUTTON.Play();
			// This page is hidden first because the ranks page opens through Window rather than
			// Fullscreen.
			Hide();
			Window.Show<RanksPage>();
		}
	}
}
