using System;
using drataVio;
using drataVio.cutscene;
using drataVio.map;
using drataVio.town;
using RSG;
using scene.transitions;
using scene.ui;
using UnityEngine;

namespace scene
{
    // runs the first-start intro: the cutscene, then the map flight, then back to the town
    public class IntroController : MonoBehaviour
    {
        private const float MAP_PAUSE_SECONDS = 1f;

        public IntroCutscene cutscene;

        private bool _running;

        public bool IsRunning()
        {
            return _running;
        }

        public void StartIntro(Action onDone)
        {
            if (_running) return;
            _running = true;

            Promise.Resolved()
                .Then(() => PrepareForIntro(true))
                .Then(() => PlayCutscene())
                .Then(() => ShowMap())
                .Finally(() => End(onDone))
                .Done();
        }

        // the player moves the intro on: a running cutscene ends
        public void Continue()
        {
            if (_running && cutscene.isRunning) cutscene.Stop();
        }

        private IPromise PlayCutscene()
        {
            cutscene.Play();
            return App.promiseTimer.WaitUntil(t => !cutscene.isRunning);
        }

        private IPromise ShowMap()
        {
            var mapCamera = Controllers.map.GetCamera();
            Transitions.InstantTo(new MapController.IntroMapState(MapCameraController.STATE_INTRO_1));
            return App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS)
                .Then(() => mapCamera.PanTo(MapCameraController.STATE_INTRO_2))
                .Then(() => App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS))
                .Then(() => mapCamera.PanTo(MapCameraController.STATE_INTRO_3))
                .Then(() => App.promiseTimer.WaitFor(MAP_PAUSE_SECONDS))
                .Then(() => Transitions.BackInstant());
        }

        private void PrepareForIntro(bool introRunning)
        {
            Controllers.town.PrepareForIntro(introRunning);
            Controllers.specialEvents.PrepareForIntro(introRunning);
            UiController.headUpDisplay.main.PrepareForIntro(introRunning);
            UiController.headUpDisplay.Show(introRunning ? HUDView.INTRO : HUDView.MAIN);
        }

        private void End(Action onDone)
        {
            _running = false;
            try
            {
                Controllers.town.GetCamera().SetState(TownCameraController.STATE_DEFAULT);
                PrepareForIntro(false);
                audio.MusicTrack.DEFAULT.Play();
            }
            finally
            {
                onDone?.Invoke();
            }
        }
    }
}
