/*
 * Fills the opponent header of a battle row through the visitor pattern, so each profile kind
 * chooses its own Visit overload. A user profile shows logo, name, rank icon and group text. An
 * NPC profile hides the rank icon and group line and sets only name and logo. Group and admin
 * profiles leave the view as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models.profiles;

namespace prefabs.battleReports {
    public class BattleReportsOpponentView : MonoBehaviour, IProfileView {
        public Logo    opponentLogo;
        public Image   opponentRankIcon;
        public Text    opponentName;
        public Text    opponentGroupName;

        public void Visit(IUserProfile profile) {
            // These are switched back on because an earlier NPC visit on this same view leaves
            // them hidden.
            opponentRankIcon.SetActive(true);
            opponentGroupName.SetActive(true);
            opponentLogo.SetData(profile, true);
            opponentName.text = profile.name;
            opponentRankIcon.sprite = profile.RankIcon();
            opponentGroupName.text = profile.GroupText();
        }

        /// <summary>
        /// The rank icon sprite and group text are not touched here, so whatever they held stays
        /// behind the hidden objects.
        /// </summary>
        public void Visit(INpcProfile profile) {
            opponentRankIcon.SetActive(false);
            opponentGroupName.SetActive(false);
            opponentName.text = profile.name;
            opponentLogo.SetData(profile, true);
        }

        public void Visit(IGroupProfile profile) {
        }

        public void Visit(IAdminProfile profile) {
        }
    }
}
