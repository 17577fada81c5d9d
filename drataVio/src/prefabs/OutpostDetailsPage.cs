/*
 * Shows an outpost sector's guarding units, money loot and time left, and starts a battle against
 * it. SetData only stores the sector. The page is filled in OnMapChanged, which is attached to
 * Map.Changed while the page is enabled. Each update looks the sector up again by id. If the
 * sector is gone, the page shows an error and closes; if a battle is active, it jumps to that
 * battle. Otherwise it refreshes the details and restarts the countdown.
 */
using System.Linq;
using drataVio;
using drataVio.core;
using drataVio.models;
using static drataVio.models.Map;
using drataVio.models.profiles;
using drataVio.models.types;
using scene;
using scene.audio;
using scene.transitions;
using TimerController = drataVio.core.TimerController;
using UnityEngine.UI;

namespace prefabs
{
    public class OutpostDetailsPage : Page
    {
        public ResourceEntity money;
        public Text countdown;
        
        public Text _txtUnitNum;
        public UnitImage[] unitImages;


        private OutpostSector _sector;

        private TimerController.Timer _timer;

        private void OnEnable()
        {
            Map.Changed += OnMapChanged;
        }

        private void OnDisable()
        {
            Map.Changed -= OnMapChanged;

            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        public void SetData(OutpostSector sector)
        {
            _sector = sector;
        }

        public void OnMapChanged()
        {
            // The fresh lookup by id gives null once the sector no longer exists in the map.
            _sector = Models.map.outpostSectors.FirstOrDefault(v => v.sectorID == _sector.sectorID);

            if (_sector == null)
            {
                Dialog.Error(Models.i18n.Get("outpostSector.alreadyLiberated"));
                Close();
                return;
            }

            if (_sector.IsBattleActive())
            {
                // Switches to the live battle and leaves the page contents as they were.
                Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
                return;
            }
            

            var availableUnits = UnitImage.SetAvailability(unitImages,_sector.units);
            _txtUnitNum.text = availableUnits.ToString("N0");

            //region display details
            var reward = _sector.GetSectorLoot();
            money.SetValue(reward.money, true);

            //region countdown timer
            if (_timer != null)
            {
                // The previous countdown is released first so only one timer drives the label.
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }

            this.countdown.text = Utilities.FormatTime(_sector.dtEnd - App.ServerNow);

            _timer = TimerController.RegisterTimer(_sector.dtEnd, OnCountdownTick, onDone: OnCountdownEnd);
        }

        private void OnCountdownTick(double remaining)
        {
            this.countdown.text = Utilities.FormatTime(remaining);
        }

        private void OnCountdownEnd()
        {
            // Hides the window once the sector's end time is reached.
            Window.Hide();
        }

        public void OnStartBattleClick()
        {
            Sound.BUTTON.Play();
            // Outpost battles here use a fixed NPC owner and the default skin. Unlike the group
            // war page, no return callback is passed.
            var targetModel = new battle.BattleTargetModel(_sector.sectorID, new NpcProfile("lobos"), _sector.units, _sector.positions, "default");
            Transitions.FadeTo(Controllers.battle.GetBattleStart(targetModel));
        }

        //----------------------------------------------------
        // IPageView implementation
        //----------------------------------------------------

        public override string GetTitle()
        {
            return Models.i18n.Get("outpostSector.title");
        }
    }
}
