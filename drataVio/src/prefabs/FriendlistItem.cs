/*
 * Shows one friend cell in a friend list row: name, rank icon, logo, an online dot, and overlays
 * for pending or confirmed requests.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class FriendlistItem : MonoBehaviour
    {
        /// <summary>
        /// Green for online and gray for offline, applied to the online indicator.
        /// </summary>
        private static readonly Color colorOnline = new Color32(24, 190, 23, 255);
        private static readonly Color colorOffline = new Color32(157, 157, 157, 255);
        public Text textName;
        public Image imgOnline;
        public Image imgRank;
        public Logo logo;
        public GameObject pendingLayer;
        public GameObject confirmedLayer;

        
        public void SetData(GetFriendList.Friend friend)
        {
            // At most one overlay is shown, since the status can match only one of the two; other
            // statuses hide both.
            pendingLayer.SetActive(friend.friendStatus == UserProfile.FriendStatus.pending);
            
            confirmedLayer.SetActive(friend.friendStatus == UserProfile.FriendStatus.confirmed);
            
            textName.text = friend.name;
            imgRank.sprite = Models.con.GetRankSprite(friend.rank);
            logo.SetData(friend, true);
            imgOnline.color = friend.online ? colorOnline : colorOffline;
        }
    }
}
