using System;
using System.Linq;
using battle;
using drataVio;
using drataVio.cutscene;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using prefabs;
using RSG;
using scene.transitions;
using scene.ui;
using UnityEngine;

namespace scene
{
    // runs the first-start intro: the cutscene, then the map flight, then a battle against a sector of the player's
    // current region, whose report's intro box ends the intro in the town
    public class IntroController : MonoBehaviour
    {
        private const float MAP_PAUSE_SECONDS = 1f;

        public IntroCutscene cutscene;

        private bool _running;
        private bool _continued;
        private BattleReport _report;

        public bool IsRunning()
        {
            return _running;
        }

        public void StartIntro(Action onDone)
        {
            // A second call while running is ignored, and its onDone is never invoked.
            if (_running) return;
            _running = true;
            // Cleared so a Continue from an earlier run cannot skip the battle.
            _continued = false;

            Promise.Resolved()
                .Then(() => PrepareForIntro(true))
                .Then(() => PlayCutscene())
                .Then(() => ShowMap())
                .Then(() => PlayBattle())
                .Finally(() => End(onDone))
                .Done();
        }

        // the player moves the intro on: a running cutscene ends, else the intro (from the battle report's intro box)
        public void Continue()
        {
            // Outside a cutscene this only sets the flag, so a Continue during the map flight lets
            // the final wait pass at once.
            if (_running && cutscene.isRunning) cutscene.Stop();
            else _continued = true;
        }

        private IPromise PlayCutscene()
        {
            cutscene.Play();
            // Polled until the cutscene ends, either on its own or through Stop.
            return App.promiseTimer.WaitUntil(t => !cutscene.isRunning);
        }

        private IPromise ShowMap()
        {
            var mapCamera = Controllers.map.GetCamera();
            // One second pauses around the two pans: at least three seconds plus pan time.
            Transitions.InstantTo(new MapController.IntroMapState(MapCameraController.STATE_INTRO_1));
            return App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS)
                .Then(() => mapCamera.PanTo(MapCameraController.STATE_INTRO_2))
                .Then(() => App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS))
                .Then(() => mapCamera.PanTo(MapCameraController.STATE_INTRO_3))
                .Then(() => App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS));
        }

        // the battle start as the map's sector page opens it, its fight overlay once the player has set a unit, then
        // the battle and its report, until the report's intro box continues
        private IPromise PlayBattle()
        {
            // First throws when every sector is liberated, which rejects the chain; End still runs
            // through Finally.
            var sector = Models.map.sectors.First(s => !s.isLiberated);
            var start = Controllers.battle.npcBattle.battleStart;
            Transitions.FadeReplace(Controllers.battle.GetBattleStart(new BattleTargetModel(sector.sectorID, new NpcProfile("lobos"), sector.units, sector.positions, "default")));
            // Waits until the player has assigned any battle unit type.
            return App.promiseTimer.WaitUntil(t => Models.con.battleUnits.Any(u => start.IsTypeAssigned(u.type)))
                .Then(() => start.EnableFightOverlay(true))
                .Then(() => App.promiseTimer.WaitUntil(t => Fullscreen.IsShowing<BattleReport>()))
                .Then(() => (_report = FindObjectOfType<BattleReport>()).PrepareForIntro(true))
                .Then(() => App.promiseTimer.WaitUntil(t => _continued));
        }

        private void PrepareForIntro(bool introRunning)
        {
            Controllers.town.PrepareForIntro(introRunning);
            Controllers.specialEvents.PrepareForIntro(introRunning);
            UiController.headUpDisplay.main.PrepareForIntro(introRunning);
            UiController.headUpDisplay.Show(introRunning ? HUDView.INTRO : HUDView.MAIN);
            Controllers.battle.npcBattle.battleStart.PrepareForIntro(introRunning);
            Controllers.battle.npcBattle.battlePlay.PrepareForIntro(introRunning);
        }

        private void End(Action onDone)
        {
            // Cleared before restoring, so IsRunning is false even if a step below throws; onDone
            // runs in either case.
            _running = false;
            try
            {
                Controllers.town.GetCamera().SetState(TownCameraController.STATE_DEFAULT);
                PrepareForIntro(false);
                Controllers.battle.npcBattle.battleStart.EnableFightOverlay(false);
                if (_report != null)
                {
                    _report.PrepareForIntro(false);
                    _report.introBox.SetActive(false);
                }
                audio.MusicTrack.DEFAULT.Play();
            }
            finally
            {
                onDone?.Invoke();
            }
        }
    }
}
