/*
 * Halloween boss sector details. Enabling the page subscribes it to Map changes. On each change it
 * fetches the sector again: a missing sector gives an error dialog and closes the page, a running
 * battle opens battle playback, and otherwise the unit total, state percent and loot money are
 * drawn. Starting a battle pans to a Halloween battle against "scarecrow" with the sector's units
 * and positions.
 */
using System;
using System.Linq;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using BossSector = drataVio.models.Map.BossSector;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.town;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = System.Object;

namespace prefabs.specialEvents
{
    public class HalloweenBossDetailsPage : Page
    {
        public ResourceEntity money;
        public Button _btnStartBattle;
        public Text _txtUnitNum;
        public Slider progress;
        public Text progressText;

        private BossSector _sector;

        /// <summary>
        /// Later map changes overwrite this sector.
        /// </summary>
        public void SetData (BossSector sector)
        {
            _sector = sector;
        }
        
        private void OnEnable ()
        {
            ChangeEventSource<Map>.Changed += OnMapChanged;
        }

        private void OnDisable ()
        {
            ChangeEventSource<Map>.Changed -= OnMapChanged;
        }
        
        public void OnMapChanged ()
        {
            _sector = Models.map.GetHalloweenBossSector();
			
            if ( _sector == null ) {
                Dialog.Ok(Models.i18n.Get("error"), Models.i18n.Get("halloweenMap.alreadyLiberated"));
                Close();
                return;
            }
			
            if ( _sector.IsBattleActive() ) {
                scene.Controllers.battle.ShowBattlePlay(_sector.GetActiveBattle().battleID);
                return;
            }
			
            // Total of all unit counts, formatted with group separators.
            _txtUnitNum.text = _sector.units.Values.Sum().ToString("N0");
            progress.value = _sector.state;
            // The state value is used both for the slider and for the percent text.
            progressText.text = _sector.state + "%";
            
            var loot = _sector.GetSectorLoot();
            money.SetValue(loot.money, true);
        }
		
        public void OnStartBattleClick ()
        {
            scene.audio.Sound.BUTTON.Play();

            // Builds the battle target from the last stored sector.
            scene.transitions.Transitions.FadeAndPanTo(
                TownController.BattleStartState.Halloween(
                    new battle.BattleTargetModel(
                        _sector.sectorID,
                        new NpcProfile("scarecrow"),
                        _sector.units,
                        _sector.positions,
                        "default")));
        }
		
        public override string GetTitle() { return Models.i18n.Get("HalloweenEvent.bossSector.title"); }
    }
}
