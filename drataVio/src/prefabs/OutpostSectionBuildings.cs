/*
 * Shows the four buildings tied to one ware type and, while that ware's outpost is being robbed,
 * an overlay that counts down to the robbery's end. Refresh gives each OutpostBuilding its town
 * building, looked up through the ware-type tables, then sets up the robbery overlay from the
 * ware's transport. Only one countdown timer is held, in _timer: every path that starts a timer
 * clears the earlier one first, and disabling the component deregisters it.
 */
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Map;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostSectionBuildings : AOutpostSection
    {
        public OutpostBuilding production;
        public OutpostBuilding storage;
        public OutpostBuilding transport;
        public OutpostBuilding shop;
        public GameObject robberyOverlay;
        public Text countdown;

        /// <summary>
        /// Countdown registration for the robbery overlay; null while no robbery is shown.
        /// </summary>
        private TimerController.Timer _timer;

        protected override void Refresh()
        {
            var town = Models.town;
            production.Init(town.buildings[Constants.Outpost.WARETYPE_TO_PRODUCTION[_type]]);
            storage.Init(town.buildings[Constants.Outpost.WARETYPE_TO_DEPOT[_type]]);
            transport.Init(town.buildings[Constants.Outpost.WARETYPE_TO_TRANSPORT[_type]]);
            shop.Init(town.buildings[Constants.Outpost.WARETYPE_TO_SHOP[_type]]);
            AdjustOutpostRobberyDisplay(Models.map.transports[_type]);
        }

        void OnDisable()
        {
            ClearTimer();
        }

        void ClearTimer()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        void AdjustOutpostRobberyDisplay(Transport transp)
        {
            // Drops any earlier countdown, so repeated refreshes never leave two timers writing to
            // the same label.
            ClearTimer();
            // When the outpost is not being robbed, the overlay is hidden and no timer is left
            // running.
            if (!transp.IsOutpostBeingRobbed())
            {
                robberyOverlay.SetActive(false);
                return;
            }

            var outp = Models.map.OutpostSectorOrDefault(transp.outpostID);

            _timer = TimerController.RegisterTimer(outp.dtEnd, OnCountdownTick);
            // Fills the label at once rather than waiting for the first timer callback, using the
            // seconds between server time and the robbery's end.
            OnCountdownTick(outp.dtEnd.Subtract(App.ServerNow).TotalSeconds);
            robberyOverlay.SetActive(true);
        }

        void OnCountdownTick(double remaining)
        {
            var time = Utilities.FormatTime(remaining);
            time = time.Color("#01ADEF");
            countdown.text = time;
        }

        public void OnRobberyIconClick()
        {
            // Resolves the outpost from the ware's current transport at click time; if no sector
            // is found, the click does nothing.
            var outp = Models.map.OutpostSectorOrDefault(
                Models.map.transports[_type].outpostID);
            if (outp != null)
            {
                Fullscreen.Hide();

                Window.Show<OutpostDetailsPage>(
                    (p) => p.SetData(outp));
            }
        }

    }
}
