/*
 * On every enable, the reports page shows its loading hint, hides the list and the empty hint, and
 * requests the battle list. The reply either shows the empty hint for zero battles or fills and
 * shows the scroller. A clicked row starts playback of that battle.
 */
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs.battleReports {
    public class ReportsPage : AFullscreenSubpage {
        public ReportsScroller scroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        void OnEnable() {
            loadingHint.SetActive(true);
            scroller.SetActive(false);
            noDataHint.SetActive(false);
            new GetBattles().Run(result => {
                loadingHint.SetActive(false);
                if(result.battles.Length == 0) {
                    noDataHint.SetActive(true);
                    return;
                }
                scroller.SetData(result.battles);
                scroller.SetActive(true);
            });
            // The mark-read request is sent at enable time, beside the list request, and does not
            // wait for its reply. It is skipped when the user has no unread battles.
            if(Models.user.numUnreadBattles > 0) {
                new MarkBattlesRead().Run();
            }
        }

        public override string GetTitle() {
            return Models.i18n.Get("battleReports");
        }

        public void OnBattleClicked(ReportsEntry entry) {
            scene.Controllers.battle.ShowBattlePlay(entry.battleID);
        }
    }
}
