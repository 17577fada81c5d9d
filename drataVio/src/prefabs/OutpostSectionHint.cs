/*
 * Shown for a ware type that has no outpost assigned. It previews the next outpost the map offers
 * and rates it with rows of pips: revenue and risk come from the ware's config, and transport
 * speed from the outpost's config. The player can assign the outpost once their iteration allows
 * it.
 */
using drataVio.core.actions;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostSectionHint : AOutpostSection
    {
        public Image outpostImage;
        public Text hintText;
        public Button btnStart;
        public CanvasGroup[] revenueStats;
        public CanvasGroup[] riskStats;
        public CanvasGroup[] transportStats;

        protected override void Refresh()
        {
            var nextOutpostID = Models.map.GetNextOutpostID();
            var ware = Models.con.tradeWares[_type];
            SetStat(revenueStats, ware.revenue);
            SetStat(riskStats, ware.risk);

            var outpost = Models.con.outposts[nextOutpostID];
            SetStat(transportStats, outpost.speed);

            outpostImage.sprite = ResourceHolder.mapImagesNamed[nextOutpostID];

            // Ready only when the outpost ID is positive and below the user's iteration. For
            // example, next ID 2 needs iteration 3 or more. The same test picks the hint text key
            // and enables the start button.
            var isIterationReady = nextOutpostID > 0 
                                   && Models.user.iteration > nextOutpostID;
            hintText.text = Models.i18n.Get("outpost.hint." + (isIterationReady ? "start" : "required"),
                "state", outpost.name.Color("#01ADEF"));
            btnStart.interactable = isIterationReady;
        }

        static void SetStat(CanvasGroup[] stats, int value)
        {
            // Pips below value are opaque and the rest are dimmed to 0.2. With five pips and value
            // 3, pips 0 to 2 are full and 3 to 4 are faint; a value above the pip count lights
            // every pip.
            for (int i = 0, imax = stats.Length; i < imax; i++)
            {
                stats[i].alpha = (i < value) ? 1f : 0.2f;
            }
        }

        public void OnStartButtonClick()
        {
            // Re-reads the next outpost ID at click time instead of reusing what Refresh
            // displayed.
            var action = new AssignOutpost(
                new drataVio.core.actions.ActionButton(btnStart),
                _type,
                Models.map.GetNextOutpostID());
            action.Run();
        }
    }
}
