/*
 * On every enable, the group war page shows its loading hint and hides the list and the empty
 * hint. It then requests the group war battles. The reply hides the loading hint and either shows
 * the empty hint for zero battles or fills and shows the scroller. A clicked row starts battle
 * playback by its ID.
 */
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;

namespace prefabs.battleReports {
    public class GroupWarPage : AFullscreenSubpage {
        public GroupWarScroller scroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        void OnEnable() {
            loadingHint.SetActive(true);
            scroller.SetActive(false);
            noDataHint.SetActive(false);
            new GetGroupWarBattles().Run(result => {
                loadingHint.SetActive(false);
                // On zero battles it returns early, so the scroller stays hidden and keeps
                // whatever data it had before.
                if(result.battles.Length == 0) {
                    noDataHint.SetActive(true);
                    return;
                }
                scroller.SetData(result.battles);
                scroller.SetActive(true);
            });
        }

        public override string GetTitle() {
            return drataVio.models.Models.i18n.Get("battleReports.groupWar");
        }

        public void OnBattleClicked(GroupWarEntry entry) {
            scene.Controllers.battle.ShowBattlePlay(entry.battleID);
        }
    }
}
