/*
 * Renders one player search result with logo, name, rank and group, handles the friend actions,
 * and opens the message form. SetData keeps the scroller's array and this entry's index so that
 * Reinit can write the user returned by an add or remove request back into that array. Reinit then
 * redraws the entry and passes the user to the parent page, which updates the friend lists there.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PlayerSearchResultEntry : InfiniteScroller<IUserProfileable>.Entry
    {
        [Header("Parent Friendlist")] public FriendlistPageController parentFriendlist;
        
        [Space]
        [Header("Profile")] public Logo logo;
        public Text userName;
        public Text groupInfo;
        public Text groupRank;
        public Image rankIcon;
        public Button addFriend;
        public Button removeFriend;
        public Image friendDisabled;
        
        [Header("IngameMessage")] public SendIngameMessageForm sendIngameMessageFormPrefab;

        /// <summary>
        /// The shared result array and this entry's slot in it; Reinit replaces the element at
        /// _index.
        /// </summary>
        private IUserProfileable[] _data;
        private int _index;

        /// <summary>
        /// The profile currently shown, used as the target of the friend actions and of messages.
        /// </summary>
        private IUserProfileable _profile;

        public override void SetData(IUserProfileable[] data, int index)
        {
            _data = data;
            _index = index;
            var profile = data[index];

            _profile = profile;
            logo.SetData(profile, true);
            userName.text = profile.name;
            rankIcon.sprite = UserHelpers.RankIcon(profile);
            if (profile.group == null)
            {
                // Without a group, both group lines are cleared.
                groupInfo.text = groupRank.text = string.Empty;
            }
            else
            {
                // The tag is shown in brackets before the name, e.g. tag ABC and name Knights give
                // "[ABC] Knights". The rank text comes from the translation key group.rank
                // followed by the rank value.
                groupInfo.text = "[" + profile.group.tag + "] " + profile.group.name;
                groupRank.text = Models.i18n.Get("group.rank." + profile.groupRank);
            }

            // The player's own entry is treated as disabled, so no add or remove button is offered
            // for it.
            SetFriendAction(UserHelpers.IsMyUser(profile) ? UserProfile.FriendStatus.disabled : profile.friendStatus);
        }
        
        private void SetFriendAction(UserProfile.FriendStatus friendStatus)
        {
            // Pending shows both add and remove; statuses not listed leave the controls as they
            // were.
            switch (friendStatus)
            {
                case UserProfile.FriendStatus.none:
                    addFriend.SetActive(true);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(false);
                    break;
                case UserProfile.FriendStatus.confirmed:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case UserProfile.FriendStatus.pending:
                    addFriend.SetActive(true);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case UserProfile.FriendStatus.active:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case UserProfile.FriendStatus.disabled:
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        
        public void OnSendMessageClick()
        {
            scene.audio.Sound.BUTTON.Play();
            PrepareSendMessageContainer();
        }
        
        private void PrepareSendMessageContainer()
        {
            // The form is created under the parent page, not this entry, with the shown profile as
            // recipient.
            Instantiate(sendIngameMessageFormPrefab, parentFriendlist.transform).SetData(_profile);
        }

        private void Reinit(GetUser.Result result)
        {
            // The array slot is replaced before redrawing, because SetData reads the profile from
            // the array at the index.
            _data[_index] = result.user;
            SetData(_data, _index);

            parentFriendlist.UpdateFriendListFromSearch(result.user);
        }

        public void OnAddFriendClick()
        {
            scene.audio.Sound.BUTTON.Play();
            // The result goes to Reinit, so the entry and the friend lists follow the status the
            // server returns.
            new AddFriend(new ActionButton(addFriend), _profile).Run(Reinit);
        }

        public void OnRemoveFriendClick()
        {
            scene.audio.Sound.BUTTON.Play();
            new RemoveFriend(new ActionButton(removeFriend), _profile).Run(Reinit);
        }
    }
}
