/*
 * On every enable, the revenge page requests the battles that can still be avenged. It shows a
 * loading hint until the reply arrives, then an empty hint or the filled scroller. The page has no
 * click handler because each revenge row handles its own button.
 */
using UnityEngine;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;

namespace prefabs.battleReports {
    public class RevengePage : AFullscreenSubpage {
        public RevengeScroller scroller;
        public GameObject      loadingHint;
        public GameObject      noDataHint;

        void OnEnable() {
            loadingHint.SetActive(true);
            noDataHint.SetActive(false);
            scroller.SetActive(false);
            new GetPossibleRevenges().Run(result => {
                loadingHint.SetActive(false);
                if(result.battles.Length == 0) {
                    noDataHint.SetActive(true);
                    return;
                }
                scroller.SetData(result.battles);
                scroller.SetActive(true);
            });
        }

        public override string GetTitle() {
            return Models.i18n.Get("battleReports.revenge");
        }
    }
}
