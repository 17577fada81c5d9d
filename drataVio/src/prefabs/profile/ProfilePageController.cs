/*
 * Fullscreen profile page for a user. Init stores the profile, refreshes the user, group,
 * achievement and medal panels, and sets up the action buttons. The friend buttons depend only on
 * the profile's friendStatus; after AddFriend or RemoveFriend succeeds, the returned profile
 * replaces _user and the buttons are worked out again. Other actions send a message from an inline
 * mail box or open the user's town, group profile, bike show room or the ranks page.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.town;
using scene;
using scene.transitions;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.profile {
    public class ProfilePageController : FullscreenWindow {
        [Header("Action Buttons")]
        public Button btnVisitTown;
        public Button addFriend;
        public Text addFriendText;
        public Button removeFriend;
        public Text removeFriendText;
        public Image friendlistDisabledIndicator;
        public Button mindControl;
        public Button actionSendMail;
        public GameObject sendMailBox;
        public InputField sendMailInput;

        [Header("Components")]
        public ProfileUserInfo profileUser;
        public ProfileGroupInfo profileGroup;
        public ProfileAchievementInfo profileAchievements;
        public ProfileMedalInfo profileMedals;
        
        /// <summary>
        /// The profile currently shown; it is replaced by the server result after friend actions
        /// and read by every other action.
        /// </summary>
        private IUserProfileable _user;

        /// <summary>
        /// Must run before any action, because every action reads _user.
        /// </summary>
        public void Init(IUserProfileable user) {
            _user = user;
            
            profileUser.Refresh(_user);
			profileGroup.RefreshGroup(_user);
			profileAchievements.Refresh(_user);
			profileMedals.Refresh(_user);
            
            PrepareActions();
            sendMailBox.SetActive(false);
        }

        public void PrepareActions() {
            // mindControl is hidden for every profile.
            SetFriendAction(_user.friendStatus);
			mindControl.SetActive(false);
        }

        /// <summary>
        /// Sets, for each friend status, which of the add button, remove button and disabled
        /// indicator are visible and what the captions say; pending shows both buttons, as accept
        /// and reject. A status not listed leaves the buttons as they were.
        /// </summary>
        private void SetFriendAction(UserProfile.FriendStatus friendStatus) {
            switch (friendStatus) {
                case UserProfile.FriendStatus.self:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendlistDisabledIndicator.SetActive(false);
                    break;
                case UserProfile.FriendStatus.none:
                    addFriend.SetActive(true);
                    removeFriend.SetActive(false);
                    friendlistDisabledIndicator.SetActive(false);
                    addFriendText.text = Models.i18n.Get("profile.addFriend");
                    break;
                case UserProfile.FriendStatus.confirmed:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    removeFriendText.text = Models.i18n.Get("profile.cancelFriend");
                    break;
                case UserProfile.FriendStatus.pending:
                    addFriend.SetActive(true);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    addFriendText.text = Models.i18n.Get("profile.acceptFriend");
                    removeFriendText.text = Models.i18n.Get("profile.rejectFriend");
                    break;
                case UserProfile.FriendStatus.active:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendlistDisabledIndicator.SetActive(false);
                    removeFriendText.text = Models.i18n.Get("profile.removeFriend");
                    break;
                case UserProfile.FriendStatus.disabled:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendlistDisabledIndicator.SetActive(true);
                    break;
            }
        }

        public void OnAddFriendClick() {
            scene.audio.Sound.BUTTON.Play();
            AddFriend();
        }

        private void AddFriend() {
            new AddFriend(
                new ActionButton(addFriend),
                _user).Run(
                result => {
                    // Only the buttons are updated from the new profile; the info panels keep what
                    // Init showed.
                    _user = result.user;
                    SetFriendAction(_user.friendStatus);
                });
        }

        public void OnRemoveFriendClick() {
            scene.audio.Sound.BUTTON.Play();
            RemoveFriend();
        }

		public void OnMindControlClick() {
		}

        private void RemoveFriend() {
            new RemoveFriend(
                new ActionButton(removeFriend),
                _user).Run(
                result => {
                    _user = result.user;
                    SetFriendAction(_user.friendStatus);
                });
        }

        public void OnSendMailClick() {
            scene.audio.Sound.BUTTON.Play();
            sendMailInput.text = "";
            sendMailBox.SetActive(true);
        }

        public void OnCancelMailClick() {
            scene.audio.Sound.BUTTON.Play();
            sendMailBox.SetActive(false);
        }

        public void OnSubmitMailClick() {
            scene.audio.Sound.BUTTON.Play();
            SendMail();
        }

        private void SendMail() {
            var message = sendMailInput.text.Trim();
            // Empty or whitespace-only text shows the same no-message error as the message form
            // and keeps the box open.
            if (string.IsNullOrEmpty(message)) {
                Dialog.Error(Models.i18n.Get("message.compose.noMessage"));
                return;
            }

            // The profile is cast to IUserProfile and sent as the single recipient; the box closes
            // only on success.
            new SendMessage(
                new ActionButton(actionSendMail),
                (IUserProfile) _user,
                message).Run(result => {
                sendMailBox.SetActive(false);
            });
        }

        public void OnVisitTownClick() {
            scene.audio.Sound.BUTTON.Play();
            ShowTown();
        }

        private void ShowTown() {
            // Switches instantly to the town visit state for this user; the callback then opens a
            // profile page for the shown town's owner without adding it to history.
            Transitions.InstantTo(
                new TownController.VisitState(_user),
                () => Fullscreen.ShowIgnoringHistory<ProfilePageController>(p => p.Init(Controllers.town.GetOwner())));
        }

        public void SwitchToGroup() {
            // Does nothing for users without a group.
            if (_user.group != null) {
                GroupHelpers.DisplayProfile(_user.group);
            }
        }

        public void OnShowBikeClick() {
            scene.audio.Sound.BUTTON.Play();
            Fullscreen.Show<ShowRoomPageController>(p => p.Init(_user));
        }

        public void OnShowRanksClick() {
            scene.audio.Sound.BUTTON.Play();
            // The profile page is hidden before the ranks page opens, whereas OnShowBikeClick does
            // not call Hide.
            Hide();
            Window.Show<RanksPage>();
        }
    }
}
