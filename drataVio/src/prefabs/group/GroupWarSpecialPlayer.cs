/*
 * Shows one highlighted player of a group war with the score, the player's and group's logos, name
 * and rank, or hides itself when the value is zero.
 */
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
    public class GroupWarSpecialPlayer : MonoBehaviour
    {
        public Text score;
        public Logo groupImage;
        public Logo playerImage;
        public Text playerName;
        public Text rankName;
        public Image rankIcon;


        public void SetData(IUserProfile profile, int value)
        {
            // Only zero hides the entry; a negative value is still displayed.
            if (value == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                playerName.text = profile.name;
                // The name takes the own-group color when the player's group ID matches the user's
                // group, and the opponent color otherwise.
                playerName.color=(profile.group.groupID == Models.group.groupID) ? 
                    GroupWarOverviewPageController.myColor : GroupWarOverviewPageController.opponentColor;
                playerImage.SetData(profile, true);
                groupImage.SetData(profile.group, false);
                rankIcon.sprite = Models.con.GetRankSprite(profile.rank);
                rankName.text = Models.i18n.Get("rank_" + profile.rank);
                score.text = value.ToString("N0");
                gameObject.SetActive(true);
            }
        }
    }
}
