/*
 * Renders the state column of a report or group war row. The icon comes from BattleResultSprites.
 * The result button and its text are coloured by result: red for lose, blue for win, green for any
 * other result. The button shows the localised result, and timeText shows the end time in local
 * time. The state label stays empty except for NPC battles in challenge sectors, where it shows
 * the sector's offset from the first challenge sector.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types.Reports;

namespace prefabs.battleReports {
    public class BattleReportsState : MonoBehaviour {
        public BattleResultSprites battleResultSprites;
        public Image stateImage;
        public Text stateText;
        public Image stateButtonImage;
        public Text stateButtonText;
        public Text timeText;
        private readonly Color winColor    = new Color32(1, 173, 239, 255);
        private readonly Color loseColor   = new Color32(195, 95, 95, 255);
        private readonly Color activeColor = new Color32(0, 170, 61, 255);

        public void Render(GetBattles.AExtEntry entry) {
            stateImage.sprite = battleResultSprites.GetSprite(entry);
            // The label is cleared first because it is only set in one case, and a reused row
            // would otherwise keep an old number.
            stateText.text = "";
            stateButtonImage.color = GetColor(entry.result);
            stateButtonText.color = GetColor(entry.result);
            stateButtonText.text = entry.result.GetI18n();
            timeText.text = Utilities.FormatShortDayTime(entry.dtEnd.ToLocalTime());
            // For example, an NPC opponent in sector CHALLENGE_SECTOR_START_ID + 3 shows "3". A
            // user opponent in the same sector leaves the label empty.
            if(entry.opponent is INpcProfile && drataVio.models.Constants.Sector.IsChallenge(entry.sectorID)) {
                stateText.text = (entry.sectorID - drataVio.models.Constants.Sector.CHALLENGE_SECTOR_START_ID).ToString();
            }
        }

        private Color GetColor(BattleResult result) {
            switch (result) {
                case BattleResult.lose:
                    return loseColor;
                case BattleResult.win:
                    return winColor;

                default:
                    return activeColor;
            }
        }
    }
}
