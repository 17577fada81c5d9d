/*
 * Renders one row of the Facebook friend list inside an infinite scroller and handles its add,
 * remove and message buttons. SetData stores the friend, and RenderView fills in the Facebook name
 * and picture, the game profile, the status text and the buttons, all from that one stored object.
 * When an add or remove request returns, RefreshWith writes the returned profile into that same
 * friend object. It then redraws the row and passes the profile to the parent page, so the player
 * search list shows the new status too.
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
    public class FacebookFriendItem : InfiniteScroller<GetFacebookFriendList.FacebookFriend>.Entry
    {
        /// <summary>
        /// Text color for the group line when the player is not an active friend; COLOR_FRIENDS is
        /// the green used for the active-friend label.
        /// </summary>
        private static readonly Color COLOR_DEFAULT = new Color32(235, 235, 235, 255);
        private static readonly Color COLOR_FRIENDS = new Color32(0, 170, 61, 255);

        /// <summary>
        /// Parent page that hosts the message form and receives profile changes. It must be
        /// assigned, since RefreshWith and the message button use it without a check.
        /// </summary>
        [Header("Parent Friendlist")] public FriendlistPageController parentFriendlist;

        [Space]
        [Header("Facebook Data")] public Image facebookImage;
        public Text facebookName;

        [Header("Profile Data")] public Logo playerLogo;
        public Text playerName;
        public Image playerRank;
        public Text groupText;
        public Button addFriend;
        public Button removeFriend;
        public Button sendMail;
        public Image friendDisabled;

        [Header("IngameMessage")] public SendIngameMessageForm sendIngameMessageFormPrefab;

        /// <summary>
        /// The friend this row shows. Every render and every action reads it, so SetData must run
        /// before any button handler.
        /// </summary>
        private GetFacebookFriendList.FacebookFriend _friend;

        public override void SetData(GetFacebookFriendList.FacebookFriend friend)
        {
            _friend = friend;
            
            RenderView();
        }

        /// <summary>
        /// Changes the stored friend in place, so the scroller's array entry sees the new status as
        /// well. The search update comes last, after this row is redrawn.
        /// </summary>
        private void RefreshWith(IUserProfileable profile)
        {
            _friend.UpdateWithProfile(profile);

            RenderView();

            parentFriendlist.UpdateSearchFromFriendList(profile);
        }

        private void RenderView()
        {
            SetFacebookInfo();
            SetProfileInfo();
            SetAdditionalInfo();
            SetFriendAction();
        }

        private void SetFacebookInfo()
        {
            // First and last name joined by one space, e.g. "Ana" and "Lee" give "Ana Lee".
            facebookName.text = _friend.firstName + " " + _friend.lastName;
            
            // Passes the friend's portal user ID, the target image and a 180 by 180 size to the
            // loader.
            FacebookHelper.LoadProfileImage(_friend.portalUserID, facebookImage, new Vector2Int(180, 180));
        }

        private void SetProfileInfo()
        {
            playerLogo.SetData(_friend, true);
            playerName.text = _friend.name;
            playerRank.sprite = UserHelpers.RankIcon(_friend);
        }

        private void SetAdditionalInfo()
        {
            // An active friend gets the green status label in place of any group. Other statuses
            // show the group text, or an empty line when there is no group.
            switch (_friend.friendStatus)
            {
                case UserProfile.FriendStatus.active:
                    groupText.text = Models.i18n.Get("friendlist.status.active");
                    groupText.color = COLOR_FRIENDS;
            
                    break;
                default:
                    if (_friend.group != null)
                    {
                        groupText.text = GroupHelpers.GroupText(_friend.group);
                        groupText.color = COLOR_DEFAULT;   
                    }
                    else
                    {
                        groupText.text = string.Empty;
                    }
                    
                    break;
            }
        }

        private void SetFriendAction()
        {
            // Pending shows both add and remove, and disabled hides both and shows the disabled
            // marker. Statuses not listed leave the three controls as they were.
            switch (_friend.friendStatus)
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
        
        public void OnAddFriendClick()
        {
            scene.audio.Sound.BUTTON.Play();
            AddFriend();
        }

        private void AddFriend()
        {
            // The ActionButton wraps the clicked button, and the success callback hands the
            // returned user to RefreshWith so the row follows the server's status.
            new AddFriend(new ActionButton(addFriend), _friend)
                .Run(result => { RefreshWith(result.user); });
        }

        public void OnRemoveFriendClick()
        {
            scene.audio.Sound.BUTTON.Play();
            RemoveFriend();
        }

        private void RemoveFriend()
        {
            new RemoveFriend(new ActionButton(removeFriend), _friend)
                .Run(result => { RefreshWith(result.user); });
        }
        
        public void OnSendMessageClick()
        {
            scene.audio.Sound.BUTTON.Play();
            PrepareSendMessageContainer();
        }
        
        private void PrepareSendMessageContainer()
        {
            // The form is created as a child of the parent page rather than of this row, and it
            // gets the stored friend as recipient.
            Instantiate(sendIngameMessageFormPrefab, parentFriendlist.transform).SetData(_friend);
        }
    }

}
