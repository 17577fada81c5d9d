/*
 * Shows and hides HUD parts by HUDView flags. Show stores the flag set and sets each part active
 * exactly when its flag is present, then adjusts the info overlay. Hide and HideAll go through
 * Show with a reduced set. It also forwards building-menu and map-button calls, and registers the
 * instant-recruit refresh for user and town model changes while enabled.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.scene.ui;
using drataVio.models;
using drataVio.models.types;
using drataVio.town;
using UnityEngine;
using scene.transitions;
using prefabs.info;

namespace scene.ui {
    public class HeadUpDisplayController : MonoBehaviour {
        /// <summary>
        /// Last flag set passed to Show; Hide removes flags from it, so it must match what Show
        /// last applied.
        /// </summary>
        private HUDView _views = HUDView.MAIN;
        public MainHUD main;
        public prefabs.BuildingMenu buildingMenu;
        public GameObject battlePlay;
        public GameObject battleStart;
        public GameObject battleDefence;
        public GameObject map;
        public GameObject exitTown;
        public GameObject introUi;

        private void OnEnable() {
            // Listens to both user and town model types, combined as flags.
            Models.AddListener(Models.Types.user | Models.Types.town, battle.InstantRecruit.Refresh);
        }

        private void OnDisable() {
            Models.RemoveListener(battle.InstantRecruit.Refresh);
        }

        public void Show(HUDView viewsToShow) {
            _views = viewsToShow;

            // always toggle visible components
            this.main.SetActive(viewsToShow.Has(HUDView.MAIN));
            battlePlay.SetActive(viewsToShow.Has(HUDView.PLAY));
            battleStart.SetActive(viewsToShow.Has(HUDView.START));
            battleDefence.SetActive(viewsToShow.Has(HUDView.DEFENSE));
            map.SetActive(viewsToShow.Has(HUDView.MAP));
            exitTown.SetActive(viewsToShow.Has(HUDView.EXIT_TOWN));
            introUi.SetActive(viewsToShow.Has(HUDView.INTRO));

            AdjustInfoOverlay(viewsToShow);
        }

        private void AdjustInfoOverlay(HUDView viewsToShow) {
            // only make changes if there is at least one element in viewsToShow
            // and overlays are enabled
            if (!Settings.INFO_OVERLAY.IsEnabled() || viewsToShow == HUDView.NONE) {
                return;
            }

            var infoOverlay = GameController.instance.infoOverlay;
            // The overlay is active unless the intro is shown.
            infoOverlay.SetActive(!viewsToShow.Has(HUDView.INTRO));

            // close info overlay panel if battle or defence is active
            if (viewsToShow.Has(HUDView.PLAY | HUDView.START | HUDView.DEFENSE | HUDView.INTRO)) {
                infoOverlay.CloseOverlay();
            }
        }

        public void Hide(HUDView viewsToHide) {
            // Removes flags from the current set: showing MAIN|MAP and hiding MAP leaves MAIN.
            // Hiding every flag yields NONE, which skips the overlay adjustment.
            Show(_views & ~viewsToHide);
        }

        public void HideAll() {
            Show(HUDView.NONE);
        }

        public void ShowBuildingMenu(string type) {
            this.buildingMenu.Show(type);
        }

        public void HideBuildingMenu() {
            this.buildingMenu.Hide();
        }

        public void ShowDefense() {
            // Navigates by panning to a new battle defense state rather than toggling a HUD part.
            Transitions.PanTo(new TownController.BattleDefenseState());
        }

        public void SetToggleMapButton(ToggleMapButtonTarget state) {
            main.bottomRight.SetToggleMapButtonImage(state);
        }
    }
}
