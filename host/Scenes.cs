using System;
using System.Linq;
using drataVio;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;

namespace Host
{
    // What the Unity editor saved: the boot scene the player starts with, and the "Game" scene that
    // SceneController loads. Objects are built as the editor saved them (SceneData); this class adds what the
    // scenes hold beyond that: the page arrays, the views, the objects saved inactive and the cross-links.
    public static class Scenes
    {
        private static readonly Type[] OncePerScene =
        {
            typeof(GameController), typeof(drataVio.town.TownController), typeof(drataVio.map.MapController),
            typeof(battle.BattleController), typeof(SpecialEventsController), typeof(IntroController),
            typeof(drataVio.tutorial.QuestTutorialController), typeof(prefabs.info.InfoOverlay),
            typeof(prefabs.ui.overlay.animated.AnimatedOverlayController), typeof(UiController),
            typeof(HeadUpDisplayController), typeof(OverlayController), typeof(ContentController), typeof(Window),
            typeof(Fullscreen), typeof(ResourceHolder), typeof(scene.audio.SoundController), typeof(ScreenBlocker),
            typeof(TransferWaresAni), typeof(battle.InstantRecruit), typeof(Dialog), typeof(FeedbackController),
        };

        public static void BuildBoot()
        {
            SceneData.RegisterScene("Game", BuildGame);
            SceneData.Batch(() =>
            {
                SceneData.Share(OncePerScene);
                var app = SceneData.Build<App>();
                app.baseCamera.tag = "MainCamera";
                Inactive(app.dialog, app.updateWarning, app.userBlocked, app.lowMemoryWarning.transform,
                    app.sceneController.loadingScreen);
                var status = SceneData.Build<NetworkStatus>();
                Inactive(status.slowConnection.transform, status.noConnection.transform);
                SceneData.Build<Logging>();
            });
        }

        private static void BuildGame()
        {
            var game = SceneData.Build<GameController>(active: false);
            var ui = SceneData.Build<UiController>();
            var fullscreen = SceneData.Build<Fullscreen>();
            fullscreen.pages = Prefabs<FullscreenWindow>();
            var window = ui._content.window;
            window.pages = Prefabs<Page>();
            var town = game.town;
            var battles = game.battle;
            UnityEngine.Object.DestroyImmediate(battles.townBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.halloweenBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.xmasBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.easterBattle.gameObject);
            battles.townBattle = town.battleController;
            battles.halloweenBattle = town.halloweenBattleController;
            battles.xmasBattle = town.xmasBattleController;
            battles.easterBattle = town.easterBattleController;
            var views = new System.Collections.Generic.List<AView> { town, game.map };
            foreach (var b in game.GetComponentsInChildren<battle.ABattleController>(true))
            {
                if (b is battle.GenericBattleController)
                    views.Add(b.view = SceneData.Build<drataVio.town.GenericTownController>(b.transform, "view"));
                else
                    b.view = town;
                Inactive(b.GetComponentsInChildren<battle.start.BattleStartController>(true));
                Inactive(b.GetComponentsInChildren<battle.play.BattlePlayController>(true));
                Inactive(b.GetComponentsInChildren<battle.defense.BattleDefenseController>(true));
            }
            game.views = views.ToArray();
            town.GetComponentInChildren<Camera>(true).tag = "MainCamera";
        }

        private static T[] Prefabs<T>() where T : Component => typeof(T).Assembly.GetTypes()
            .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => (T)SceneData.BuildPrefab(t)).ToArray();

        private static void Inactive(params Component[] components)
        {
            foreach (var c in components) c.gameObject.SetActive(false);
        }
    }
}
