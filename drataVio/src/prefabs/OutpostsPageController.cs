/*
 * Fullscreen outposts page that switches between a per-ware outpost view and a reports list,
 * driven by a navigation bar whose item tags are the type strings. The type "reports" shows the
 * list. Any other type shows that ware's transport, sell and building sections, or the locked hint
 * pane when no outpost is assigned. While enabled, the page refreshes on changes to the user,
 * town, map, wares or global models and whenever the ad preloader reports a change.
 */
using drataVio.core;
using drataVio.models;
using static drataVio.models.Map;
using UnityEngine;
using UnityEngine.UI;
using core.GoogleAdMob;

namespace prefabs
{
    public class OutpostsPageController : FullscreenWindow, INavigationChangeListener
    {
        public Text header;
        public NavItemGroup navigation;

        public GameObject transportAndSell;
        public OutpostSectionTransport transport;
        public OutpostSectionSell sell;
        public OutpostSectionBuildings buildings;

        public OutpostSectionList reports;

        public OutpostSectionHint lockedPane;

        /// <summary>
        /// Selected navigation tag, either a ware type or "reports"; null until the first enable or
        /// a SetType call.
        /// </summary>
        private string _currentType;

        void Awake()
        {
            // Registered once in Awake rather than on every enable, so the listener is never added
            // twice.
            navigation.Register(this);
        }

        void OnEnable()
        {
            // Only the first enable picks a default type; later enables keep the tab selected
            // before.
            if (_currentType == null)
            {
                SetType(Models.map.GetFirstAssignedOutpostType());
            }

            Models.AddListener(Models.Types.user
                        | Models.Types.town
                        | Models.Types.map
                        | Models.Types.wares
                        | Models.Types.all, 
                        Refresh);

            AdMobPreloader.Changed += Refresh;
        }

        void OnDisable()
        {
            // Removes both listeners added in OnEnable, so a hidden page stops refreshing.
            Models.RemoveListener(Refresh);
            AdMobPreloader.Changed -= Refresh;
        }

        public void SetType(string type)
        {
            // Stores the type and selects the matching navigation item; it does not call Refresh
            // itself.
            _currentType = type;
            PrepareNavigation();
        }

        void Refresh()
        {
            if (_currentType == "reports")
            {
                PrepareReportsHeader();
                PrepareReports();
            }
            else
            {
                PrepareOutpostHeader();
                PrepareSections();
            }
        }

        private void PrepareReports()
        {
            transportAndSell.SetActive(false);
            buildings.Disable();
            lockedPane.Disable();
            // The list section's Refresh does not read the type, so an empty string is passed.
            reports.Prepare(string.Empty);
        }

        private void PrepareSections()
        {
            // Shown first, then hidden again below if the ware has no assigned outpost.
            transportAndSell.SetActive(true);
            reports.Disable();

            if (Models.map.IsOutpostAssigned(_currentType))
            {
                transport.Prepare(_currentType);
                sell.Prepare(_currentType);
                buildings.Prepare(_currentType);
                lockedPane.Disable();
            }
            else
            {
                transportAndSell.SetActive(false);
                buildings.Disable();
                lockedPane.Prepare(_currentType);
            }
        }

        private void PrepareReportsHeader()
        {
            header.text = Models.i18n.Get("outpost.title.reports");
        }

        private void PrepareOutpostHeader()
        {
            var name = Models.i18n.Get("outpost.title." + _currentType).Bold().Size(50);
            // Uses the assigned outpost's ID when the ware has a transport, otherwise the next
            // outpost the map would assign, so locked tabs also name a region.
            var id = Models.map.transports.ContainsKey(_currentType) 
                ? Models.map.transports[_currentType].outpostID
                : Models.map.GetNextOutpostID();
            var origin = Models.i18n.Get("map.region." + id).Color("#01ADEF").Bold();
            header.text = Models.i18n.Get("outpost.title",
                "ware", name,
                "origin", origin).Size(40);
        }

        private void PrepareNavigation()
        {
            // Selects the navigation item whose tag equals the current type.
            navigation.SetCurrent(ni => ni.CompareTag(_currentType));
        }

        public void OnNavigationChange(NavigationEvent evt)
        {
            // The tag of the newly selected item becomes the type directly.
            _currentType = evt.currentItem.tag;
            Refresh();
        }
    }
}
