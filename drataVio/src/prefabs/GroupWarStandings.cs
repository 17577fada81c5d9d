/*
 * Shows both sides' group war points and the opponent's name. When the user has no group or no
 * war, it shows dashes and a blank name. The display updates only on enable or when Refresh is
 * called explicitly.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class GroupWarStandings : MonoBehaviour
    {
        public Text points;
        public Text opponentPoints;
        public Text opponentName;

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            // The war is read only when the user has a group, so Models.group is not touched
            // otherwise.
            var war = Models.user.hasGroup ? Models.group.groupWar : null;
            points.text = war == null ? "-" : war.points.ToString("N0");
            opponentPoints.text = war == null ? "-" : war.opponentPoints.ToString("N0");
            opponentName.text = war == null ? string.Empty : war.opponent.name;
        }
    }
}
