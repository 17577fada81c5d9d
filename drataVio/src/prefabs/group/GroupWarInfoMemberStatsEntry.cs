/*
 * Fills one member row of a group war's stats with the member's logo, name, rank icon, rank name
 * and points.
 */
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.group
{
    public class GroupWarInfoMemberStatsEntry : MonoBehaviour
    {
        public GameObject shadow;
        public Logo logo;
        public Text memberName;
        public Image rankIcon;
        public Text rankName;
        public Text score;

        public void SetData(GetGroupWarInfo.GroupWarMemberStats stats)
        {
            logo.SetData(stats.profile, true);

            memberName.text = stats.profile.name;
            rankIcon.sprite = Models.con.GetRankSprite(stats.profile.rank);
            rankName.text = Models.i18n.Get("rank_" + stats.profile.rank);
            // Zero or negative points show the shadow with an empty score instead of a number.
            if (stats.points > 0)
            {
                shadow.SetActive(false);
                score.text = stats.points.ToString("N0");
            }
            else
            {
                shadow.SetActive(true);
                score.text = "";
            }
        }
    }
}
