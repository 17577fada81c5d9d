/*
 * Switches the battle reports window between subpages that hang as payloads on navigation items.
 * Awake registers this controller as the navigation listener and opens the reports page. Each
 * switch turns the old subpage off, turns the new one on, and copies the new subpage's title into
 * the header. The public Show methods go through SetPage. Navigation events call SwitchPage
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace prefabs.battleReports {
    public class BattleReportsPageController : FullscreenWindow, INavigationChangeListener {
        public Text title;
        public NavItemGroup navigation;
        public NavItem reportsNavItem;
        public NavItem revengeNavItem;

        private void Awake() {
            navigation.Register(this);
            SetPage(reportsNavItem);
        }

        private void SetPage(NavItem navItem) {
            // Reselecting the current item returns early, so the open subpage is not turned off
            // and on again.
            if(navItem == navigation.current) return;
            SwitchPage(navigation.current, navItem);
            navigation.SetCurrent(navItem);
        }

        private void SwitchPage(NavItem previousItem, NavItem currentItem) {
            // The first switch in Awake may have no current item, and Unity's object truth test
            // skips the deactivation in that case.
            if(previousItem) previousItem.GetPayloadAs<AFullscreenSubpage>().SetState(false);
            var newPage = currentItem.GetPayloadAs<AFullscreenSubpage>();
            newPage.SetState(true);
            title.text = newPage.GetTitle();
        }

        public void ShowReportsPage() {
            SetPage(reportsNavItem);
        }

        public void ShowRevengePage() {
            SetPage(revengeNavItem);
        }

        /// <summary>
        /// The event already carries both items, so the pages are swapped without calling
        /// SetCurrent again.
        /// </summary>
        public void OnNavigationChange(NavigationEvent evt) {
            SwitchPage(evt.previousItem, evt.currentItem);
        }
    }
}
