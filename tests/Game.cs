using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Host;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Boots the real game once, as the host does, against the game server stand-in on a free loopback port,
    // names the new player (who must accept the terms first) and plays the intro through its battle, so that every
    // test starts in the town view.
    public sealed class Game : IDisposable
    {
        public readonly GameServer Server;
        /// <summary>
        /// The server's event adds entries from its own side, so every read or write locks the
        /// list, also in tests.
        /// </summary>
        public readonly List<(string action, JObject fields)> Requests = new List<(string, JObject)>();
        public readonly string IntroReport;   // the screen when the intro's battle report showed its intro box
        private readonly Device _device;
        private readonly StringWriter _screen = new StringWriter();
        private readonly List<string> _exceptions = new List<string>();   // the exceptions the game logged since the last check
        private bool _expecting;   // a test expects an exception

        public Game()
        {
            Server = GameServer.Start();
            Server.RequestReceived += (action, fields) => { lock (Requests) Requests.Add((action, fields)); };
            // Only LogType.Exception is collected; errors and warnings logged by the game never
            // fail a test.
            Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) lock (_exceptions) _exceptions.Add(message + "\n" + trace); };
            // A new folder for each run, so the game starts without data saved by an earlier run.
            var dataPath = Path.Combine(Path.GetTempPath(), "drataVio-tests-" + Guid.NewGuid().ToString("N"));
            // Both variables are set before BuildBoot, so the game finds them when it starts.
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Server.Port + "/");
            Scenes.BuildBoot();
            _device = new Device(_screen);
            Until(() => Screen().Contains("window Fullscreen/NameOrLogin"), "the name screen");
            Do("frames 120");
            Do("type NameOrLogin/input Tester");
            Do("send NameOrLogin OnUsernameValueChanged");
            Until(() => Sent("checkNameExists") != null, "the name check");
            Do("frames 10");
            Do("send NameOrLogin OnSubmitUsernameClick");
            Do("send acceptTerms OnAcceptTermsClick");   // the terms dialog's accept button: accepts them, and submits the name
            Do("send NameOrLogin OnAcceptTermsClick");
            // the intro's battle, fought as a player does: a unit set (the fight overlay shows), the fight started and
            // watched to its report, whose intro box continues the intro
            Until(() => scene.Controllers.battle.npcBattle.battleStart.isActiveAndEnabled, "the intro's battle", 3000);
            Do("frames 60");
            Do("click battleStart/attackerPosition1");
            Do("frames 30");
            Do("send BattleStartUnitPage OnSubmitClick");
            Until(() => scene.Controllers.battle.npcBattle.battleStart.introFightOverlay.activeSelf, "the fight overlay");
            Do("click battleStart/startButton");
            Until(() => UnityEngine.Object.FindObjectOfType<prefabs.BattleReport>()?.introBox.activeInHierarchy == true, "the report's intro box", 3000);
            IntroReport = Screen();
            Do("send BattleReport OnIntroContinueClick");
            Until(() => Sent("reportTutorialFinished") != null, "the end of the intro");
        }

        // runs a device command; fails the test where the device could not do it or the game logged an exception
        public void Do(string command)
        {
            // The device writes here only about a command it could not run, so any text fails the
            // test.
            _screen.GetStringBuilder().Clear();
            _device.Run(command);
            Assert.Equal("", _screen.ToString());
            NoException();
        }

        // fails the test where the game logged an exception since the last check
        private void NoException()
        {
            // While Logs runs, exceptions are kept for Logs to check and are not cleared here.
            if (_expecting) return;
            var logged = Exceptions();
            Assert.True(logged == "", "the game logged: " + logged);
        }

        // runs what the player does, during which the game logs the exception named; fails the test where it logs none
        public void Logs(string exception, Action does)
        {
            _expecting = true;
            try { does(); }
            finally { _expecting = false; }
            Assert.Contains(exception, Exceptions());
        }

        private string Exceptions()
        {
            lock (_exceptions)
            {
                var logged = string.Join("\n", _exceptions);
                // Clearing makes each logged exception fail only one check.
                _exceptions.Clear();
                return logged;
            }
        }

        // back to the town view: closes what a test left open, as the back key would
        public void Home()
        {
            if (prefabs.Window.IsVisible()) prefabs.Window.HideSilently();
            if (prefabs.Fullscreen.IsVisible()) prefabs.Fullscreen.Hide();
            // A fixed four steps, not a check, so Home always takes 120 frames.
            for (int i = 0; i < 4; i++)
            {
                scene.GameController.instance.ViewBackInstant();
                Do("frames 30");
            }
        }

        public string Screen()
        {
            _screen.GetStringBuilder().Clear();
            _device.Run("screen");
            return _screen.ToString();
        }

        // runs frames until the condition holds; fails the test after maxFrames
        public void Until(Func<bool> condition, string what, int maxFrames = 900)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                // The condition is tested before the first frame, so one that already holds
                // returns without running a frame.
                if (condition()) { NoException(); return; }
                Player.Frame();
            }
            Assert.Fail("not reached: " + what + "\n" + Exceptions() + "\n" + Screen());   // an exception logged on the way is this test's, not the next one's
        }

        // the fields of the last request of that action the server received, or null
        public JObject Sent(string action)
        {
            // With no match, LastOrDefault gives the default tuple, whose fields are null.
            lock (Requests) return Requests.LastOrDefault(r => r.action == action).fields;
        }

        // runs what the player does and waits until the server got that action; returns its fields
        public JObject After(string action, Action does)
        {
            // Counted before the action runs, so a request of the same action from earlier does
            // not end the wait.
            int before = Count(action);
            does();
            Until(() => Count(action) > before, "request " + action);
            return Sent(action);
        }

        // how many requests of that action the server has received
        public int Count(string action)
        {
            lock (Requests) return Requests.Count(r => r.action == action);
        }

        /// <summary>
        /// Takes the action first and then the command; the Sends in BattleTests takes them in the
        /// opposite order.
        /// </summary>
        public JObject Sends(string action, string command) => After(action, () => Do(command));

        // the server stand-in answers the action from this file while the test runs
        public static IDisposable Answer(string action, string json) => Data("actions", action, json);

        // the server stand-in's data file data/<folder>/<action>.json while the test runs
        public static IDisposable Data(string folder, string action, string json)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "data", folder, action + ".json");
            // The value is null only when no file existed. An existing empty file is written back,
            // not deleted.
            var before = File.Exists(file) ? File.ReadAllText(file) : null;
            // The data/<folder> directory must already exist; WriteAllText throws when it does
            // not.
            File.WriteAllText(file, json);
            return new Restore(() => { if (before == null) File.Delete(file); else File.WriteAllText(file, before); });
        }

        private sealed class Restore : IDisposable
        {
            private readonly Action _restore;
            public Restore(Action restore) => _restore = restore;
            public void Dispose() => _restore();
        }

        // the server's models changed as given, brought to the game by the answer to its own refresh
        public void Refresh(string changes = null)
        {
            // The change is applied before the refresh, so the refresh's answer carries it to the
            // game.
            if (changes != null) Server.Change(JObject.Parse(changes));
            After("refresh", () => new drataVio.core.actions.Refresh().Run());
            Do("frames 10");
        }

        public void Dispose()
        {
            EngineLoop.QuitRequested = true;
            Server.Stop();
        }
    }

    [CollectionDefinition("game")]
    public sealed class GameCollection : ICollectionFixture<Game>
    {
    }
}
