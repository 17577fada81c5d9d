/*
 * Drives the running game through xUnit facts covering the world map, outposts and smuggling,
 * challenge mode, happenings and the Christmas event. Each fact sends UI commands through the Game
 * handed to the constructor, rewrites server models, then checks the rendered screen text and the
 * fields of the requests the client sends. OnMap opens and closes the map around a test, Outposts
 * and Models set up server state, and Sends captures the request an action causes. Most facts
 * change models inside try and write a baseline back in finally, so later facts in the "game"
 * collection start from the same state.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The world map, its sectors, challenge mode, outposts and smuggling, happenings and seasonal events.
    // A map tap is what MapController.ProcessTouch gets from the map camera's raycast: the object hit.
    [Collection("game")]
    public sealed class MapTests
    {
        /// <summary>
        /// Every command, screen read, server model, wait and captured request in these facts goes
        /// through this one driver.
        /// </summary>
        private readonly Game _game;

        public MapTests(Game game)
        {
            _game = game;
        }

        // opens the map from the HUD on its overview, runs the test, and goes back to the town the same way
        private void OnMap(Action test)
        {
            // Going home first makes the HUD toggle open the map from the town and not close a map
            // that is already open.
            _game.Home();
            _game.Do("send bottomRight OnToggleMapClick");
            // The frames let the map appear before the tap on its camera is processed.
            _game.Do("frames 30");
            Tap("GameController/map/camera");   // from the overview, where the map was left elsewhere
            try
            {
                // The test runs inside try so the map is closed even when an assertion throws, and
                // the next fact starts in the town.
                test();
            }
            finally
            {
                // Going home closes any page or dialog the test left open, so the following tap
                // reaches the map itself.
                _game.Home();
                Tap("GameController/map/camera");   // a tap on nothing of the map: back to its overview
                _game.Do("send bottomRight OnToggleMapClick");
                _game.Do("frames 30");
            }
        }

        // the server's models changed as given, brought to the game by the answer to its own refresh
        private void Models(string changes) => _game.Refresh(changes);

        // the player past that many regions, with 50 coins, no boost and no job, the cig outpost in that state (null: not
        // assigned), its transport building at level 1 and 20 cig in its depot (at level 1; the stock is in the wares model)
        private void Outposts(int iteration, string cigTransport)
        {
            // The server's town buildings are edited in place and then sent back whole inside the
            // change string, so buildings other than the two cig ones keep the values the server
            // already had.
            var buildings = (JObject)_game.Server.GetModel("town")["buildings"];
            buildings["cigTransport"]["level"] = 1;
            buildings["cigTransport"]["primaryEffect"] = 50;
            buildings["cigDepot"]["level"] = 1;
            buildings["cigDepot"]["shelfEffect"] = 50;
            // With cigTransport null the transports object is sent empty; otherwise the given JSON
            // becomes its cig entry. For example, Outposts(6, a loading transport) sends iteration
            // 6, coin 50, transports {"cig": that transport}, an empty next and 20 cig in the
            // depot's wares.
            Models(@"{""user"":{""iteration"":" + iteration + @",""coin"":50,""durationItems"":{}},""map"":{""transports"":{" +
                (cigTransport == null ? "" : @"""cig"":" + cigTransport) + @"}},""town"":{""next"":{},""buildings"":" + buildings +
                @"},""wares"":{""buildings.cigDepot"":20}}");
            // The loop stops as soon as the feedback panel is hidden and after five clicks at
            // most, so it ends even if hints keep coming, and does nothing when none is shown.
            for (int i = 0; i < 5 && drataVio.App.instance.feedback.gameObject.activeSelf; i++)
                _game.Do("send App/feedback OnNextClick");   // past the hint that an outpost is free
        }

        /// <summary>
        /// Opens the outposts page from the town's top right on the tab of the given ware, then
        /// lets it build for ten frames before the screen is read.
        /// </summary>
        private void OutpostsPage(string ware)
        {
            _game.Home();
            _game.Do("send topRight OnOpenOutpostPageClick " + ware);
            _game.Do("frames 10");
        }

        // runs the command (or what the server or player does), and returns the fields of the request of that action
        // it caused
        private JObject Sends(string action, string command) => Sends(action, () => _game.Do(command));

        /// <summary>
        /// All captured requests come from _game.After, which runs the action and hands back the
        /// request fields for the named action.
        /// </summary>
        private JObject Sends(string action, Action does) => _game.After(action, does);

        /// <summary>
        /// Looks up the translated text for a key; the calls here pass the placeholder name
        /// followed by its value, as in T("map.targetDetails", "name", regionName).
        /// </summary>
        private static string T(string key, params object[] args) => drataVio.models.Models.i18n.Get(key, args);

        /// <summary>
        /// First throws when no icon has that ware's type, so a missing icon fails the test instead
        /// of yielding null.
        /// </summary>
        private static UnityEngine.GameObject TransportIcon(string ware) =>
            scene.GameController.instance.map.transportIcons.First(icon => icon.type == ware).gameObject;

        private void Tap(string path)
        {
            // The path is handed to ProcessTouch as the object hit, and 60 frames pass before the
            // next command reads the screen.
            _game.Do("send GameController/map ProcessTouch " + path);
            _game.Do("frames 60");
        }

        [Fact]
        public void TheMapShowsTheCurrentRegionsSectorsAndLocksLaterOutposts()
        {
            OnMap(() =>
            {
                // Tapping region 1 shows its sector details with the region's translated name and
                // an award of 100.
                Tap("region1/region");
                var screen = _game.Screen();
                Assert.Contains("map/sectorDetails/txtRegion: " + T("map.targetDetails", "name", T("map.region.1")), screen);
                Assert.Contains("map/sectorDetails/lootContainer/ChallengeAwardEntry(Clone)/amountText: 100", screen);
                Tap("region5/region");   // a tap outside the sectors: back to the whole map
                Assert.DoesNotContain("map/sectorDetails", _game.Screen());
                Tap("region5/region");   // an outpost's region not yet liberated
                screen = _game.Screen();
                Assert.Contains("map/regionMarker/txtTarget: " + T("map.targetRegion") + " 5", screen);
                // Besides the region marker, the locked outpost region opens a dialog titled with
                // the outpost title.
                Assert.Contains("App/dialog/title: " + T("map.outpost.title"), screen);
                // Closing the dialog with its first button leaves the map free of dialogs before
                // OnMap's cleanup taps the camera.
                _game.Do("click App/dialog/btn1");
                _game.Do("frames 30");
            });
        }

        [Fact]
        public void ASectorGetsANewOpponentAndIsAttackedUntilTheRegionsMedal()
        {
            // Starting at 50 coins makes the cost of changing the opponent checkable: 50 minus the
            // 5 shown in the dialog leaves the 45 asserted below.
            Models(@"{""user"":{""coin"":50}}");
            OnMap(() =>
            {
                Tap("region1/region");
                Tap("region1/sector9");
                var screen = _game.Screen();
                Assert.Contains("SectorDetailsPage(Clone)/txtUnitNum: 15", screen);
                Assert.Contains("SectorDetailsPage(Clone)/money/_textNum: 750", screen);
                _game.Do("send SectorDetailsPage OnChangeOpponentClick");
                _game.Do("frames 30");
                Assert.Contains("App/dialog/coinsNum: 5", _game.Screen());
                // The request fields are JSON, so the sector id comes back as the string "9".
                Assert.Equal("9", (string)Sends("changeOpponent", "click App/dialog/btn1")["sectorID"]);
                _game.Do("frames 30");
                // The new opponent has one more unit than before, 15 becoming 16.
                Assert.Contains("SectorDetailsPage(Clone)/txtUnitNum: 16", _game.Screen());
                Assert.Equal(45, drataVio.models.Models.user.coin);

                _game.Do("send SectorDetailsPage OnStartBattleClick");
                _game.Do("frames 120");
                // The battle start screen shows the same 16 units as the changed sector.
                Assert.Contains("battleStart/opponentNamePlate/start: 16", _game.Screen());
                _game.Do("click battleStart/attackerPosition1");
                _game.Do("frames 30");
                _game.Do("send BattleStartUnitPage OnSubmitClick");
                _game.Do("frames 30");
                // The startBattle request carries its parameters as one JSON string, so that
                // string is parsed again before its fields are read.
                var battle = JObject.Parse((string)Sends("startBattle", "click battleStart/startButton")["params"]);
                Assert.Equal(9, (int)battle["_sectorID"]);
                Assert.Equal(10, (int)battle["_units"]["trooper"]);
                Assert.Equal(-1, (int)battle["_defenderUserID"]);
                // the last sector won clears the region: the server's event comes with the battle's end
                _game.Server.PushEvents(@"{""$type"":""clearMapEvent"",""townMapStats"":{""iteration"":1,""duration"":3600,
                    ""ops"":12,""killed"":40,""lost"":7,""rewards"":[{""clazz"":""resource"",""type"":""money"",""amount"":500}]}}");
                // The battle report is waited for with a longer limit of 3000.
                _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", 3000);
                _game.Do("send BattleReport OnCloseClick");
                // The medal screen comes only after the battle report is closed, carrying the
                // region name and the 500 money reward from the pushed event.
                _game.Until(() => _game.Screen().Contains("window Fullscreen/SectorLiberation"), "the medal screen");
                var medal = _game.Screen();
                Assert.Contains("SectorLiberation(Clone)/txtRegionName: " + drataVio.models.Models.map.GetRegionName(1), medal);
                Assert.Contains("LiberationRewardItem(Clone)/amount: 500", medal);
                Assert.True(drataVio.models.Models.map.sectors.First(s => s.sectorID == 9).isLiberated);   // the sector won
            });
        }

        [Fact]
        public void AnOutpostIsUnlockedForAWareOnceItsRegionIsLiberated()
        {
            try
            {
                // At iteration 1 the outpost stays locked: the hint names what is required and the
                // start button is disabled.
                Outposts(1, null);
                OutpostsPage("cig");
                var screen = _game.Screen();
                Assert.Contains("lockedPane/hintText: " + T("outpost.hint.required", "state", "outpost5".Color("#01ADEF")), screen);
                Assert.Contains("lockedPane/btnStart (disabled)", screen);

                // The models change while the page stays open, and the hint switches to the start
                // text without reopening it.
                Outposts(6, null);
                Assert.Contains("lockedPane/hintText: " + T("outpost.hint.start", "state", "outpost5".Color("#01ADEF")), _game.Screen());
                // Starting the outpost asks the server to assign outpost 5 to cig; the id comes
                // back as a string.
                var sent = Sends("assignOutpost", "send lockedPane OnStartButtonClick");
                Assert.Equal("cig", (string)sent["wareType"]);
                Assert.Equal("5", (string)sent["outpostID"]);
                // The locked pane disappears once the server's answer is applied, leaving the
                // transport controls.
                _game.Until(() => !_game.Screen().Contains("lockedPane"), "the unlocked outpost");
                screen = _game.Screen();
                Assert.Contains("transport/buttonCaption: " + T("outpost.transport.start"), screen);
            }
            finally
            {
                // Going home and resetting to iteration 1 with no cig transport restores the
                // baseline every outpost fact returns to.
                _game.Home();
                Outposts(1, null);
            }
        }

        [Fact]
        public void ATransportIsStartedFinishedForCoinsAndUnloadedAndLogged()
        {
            try
            {
                // A cig transport still loading with nothing aboard, at iteration 6, so the
                // outpost is open.
                Outposts(6, @"{""outpostID"":5,""wareType"":""cig"",""status"":""loading"",""amount"":0}");
                OutpostsPage("cig");
                Assert.Contains("transport/buttonCaption: " + T("outpost.transport.start"), _game.Screen());
                // The button line ending right after its name means it carries no "(disabled)"
                // suffix, so it can be pressed.
                Assert.Contains("button Fullscreen/OutpostsPageController(Clone)/transportAndSell/transport/button" + Environment.NewLine, _game.Screen());
                Assert.Equal("cig", (string)Sends("startTransport", "send transportAndSell/transport OnButtonClick")["wareType"]);
                // Once moving, the caption offers to complete the transport for 12 coins.
                _game.Until(() => _game.Screen().Contains("transport/buttonCaption: " + T("outpost.transport.complete", "coins", 12)), "the moving transport");
                // On the map the cig transport icon becomes active while the transport is on its
                // path.
                OnMap(() => _game.Until(() => TransportIcon("cig").activeSelf, "the transport on its path"));

                OutpostsPage("cig");
                _game.Do("send transportAndSell/transport OnButtonClick");
                _game.Do("frames 10");
                // Pressing the button again asks for the same 12 coins in a dialog.
                Assert.Contains("App/dialog/coinsNum: 12", _game.Screen());
                Assert.Equal("cig", (string)Sends("finishTransport", "click App/dialog/btn1")["wareType"]);
                _game.Until(() => _game.Screen().Contains("transport/buttonCaption: " + T("outpost.transport.unload")), "the arrived transport");
                Assert.Contains("transportMessage: <color=#01ADEF>20</color> cigarettes arrived", _game.Screen());
                // The 50 coins set by Outposts less the 12 paid leave 38.
                Assert.Equal(38, drataVio.models.Models.user.coin);
                OnMap(() => _game.Until(() => !TransportIcon("cig").activeSelf, "the arrived transport off its path"));

                OutpostsPage("cig");

                // Unloading moves the 20 cigarettes that arrived into the town's stock shown at
                // the top right.
                Assert.Equal("cig", (string)Sends("unloadTransport", "send transportAndSell/transport OnButtonClick")["wareType"]);
                _game.Until(() => _game.Screen().Contains("topRight/cig: 20"), "the unloaded cig");

                // Opening the reports tab sends getTransports; the request is only awaited and its
                // fields are not checked.
                Sends("getTransports", "click navigation/reports");
                _game.Until(() => _game.Screen().Contains("header: " + T("outpost.title.reports")), "the transport log");
                Assert.Contains("TransportEntry/amount: 20", _game.Screen());
            }
            finally
            {
                _game.Home();
                Outposts(1, null);
            }
        }

        [Fact]
        public void SmuggledWaresAreSoldUnlessTheMoneyDepotIsFull()
        {
            // The town's wares are read before anything changes so the finally block can send them
            // back.
            var wares = (JObject)_game.Server.GetModel("town")["wares"];
            try
            {
                Outposts(6, @"{""outpostID"":5,""wareType"":""cig"",""status"":""loading"",""amount"":0}");
                // With money at 999 the sale is refused; the dialog shows the storage full title
                // and no sellTradeWare request goes out.
                Models(@"{""town"":{""wares"":{""money"":999,""cig"":20,""car"":0,""tech"":0,""arms"":0}}}");
                OutpostsPage("cig");
                var screen = _game.Screen();
                Assert.Contains("sell/stored: 20", screen);
                // The page shows 20 cig in store and a total of 25 for selling them.
                Assert.Contains("sell/total: 25", screen);
                _game.Do("send transportAndSell/sell OnSellButtonClick");
                _game.Do("frames 10");
                Assert.Contains("App/dialog/title: " + T("town.storage.full.title"), _game.Screen());
                Assert.Null(_game.Sent("sellTradeWare"));
                _game.Do("click App/dialog/btn1");
                _game.Do("frames 30");

                // At 500 money there is room, so the sale goes through: 500 plus the 25 shown as
                // total gives the 525 asserted below.
                Models(@"{""town"":{""wares"":{""money"":500,""cig"":20,""car"":0,""tech"":0,""arms"":0}}}");
                Assert.Equal("cig", (string)Sends("sellTradeWare", "send transportAndSell/sell OnSellButtonClick")["wareType"]);
                _game.Until(() => _game.Screen().Contains("sell/stored: 0"), "the sold cig");
                Assert.Equal(525, drataVio.models.Models.town.wares.money);
                // With nothing left in store the sell button is disabled.
                Assert.Contains("sell/btnSell (disabled)", _game.Screen());
            }
            finally
            {
                _game.Home();
                Models(@"{""town"":{""wares"":" + wares + "}}");
                Outposts(1, null);
            }
        }

        [Fact]
        public void AnOutpostBuildingIsUpgradedAndFinishedForCoins()
        {
            try
            {
                Outposts(6, @"{""outpostID"":5,""wareType"":""cig"",""status"":""loading"",""amount"":0}");
                OutpostsPage("cig");
                Assert.Contains("buildings/production/btnUpgrade/label: " + T("building.upgrade"), _game.Screen());
                // Pressing the production building's button asks the server to upgrade the
                // building of type cigProduction.
                Assert.Equal("cigProduction", (string)Sends("upgradeBuilding", "send buildings/production OnOutpostBuildingClick")["type"]);
                _game.Until(() => _game.Screen().Contains("buildings/production/btnUpgrade/label: " + T("building.complete")), "the upgrade under way");
                // While the upgrade runs, the button offers to complete it and a ten minute
                // countdown is shown.
                Assert.Contains("buildings/production/countdown: 10m", _game.Screen());

                _game.Do("send buildings/production OnOutpostBuildingClick");
                _game.Do("frames 10");
                // Only the presence of the coin amount in the dialog is checked, not its value.
                Assert.Contains("App/dialog/coinsNum: ", _game.Screen());
                // Paying finishes the queued entry with id "1", after which the building reads
                // level 1.
                Assert.Equal("1", (string)Sends("finishNext", "click App/dialog/btn1")["nextID"]);
                _game.Until(() => _game.Screen().Contains("buildings/production/btnUpgrade/label: " + T("building.upgrade")), "the finished upgrade");
                Assert.Equal(1, drataVio.models.Models.town.buildings["cigProduction"].level);
            }
            finally
            {
                _game.Home();
                Outposts(1, null);
            }
        }

        [Fact]
        public void ChallengeModeShowsTheRankingsAndStartsTheChosenLevel()
        {
            try
            {
                // Iteration 30 opens challenge mode and challengeLevel 1 sets the levels the
                // slider offers.
                Models(@"{""user"":{""iteration"":30,""challengeLevel"":1,""challengeRank"":0,""challengeRankPoints"":0}}");
                OnMap(() =>
                {
                    // ProcessTouch is sent directly instead of through Tap, so Sends can capture
                    // the overview request the tap causes.
                    Sends("getChallengeOverview", "send GameController/map ProcessTouch challengeRegion/region");
                    _game.Until(() => _game.Screen().Contains("Challenge(Clone)/rankingContainer/top0/textTop: Carol"), "the challenge rankings");
                    var screen = _game.Screen();
                    Assert.Contains("rankingContainer/myRange1/textTop: Tester", screen);
                    // Only one row of the player's own range is shown, so no second row exists.
                    Assert.DoesNotContain("rankingContainer/myRange2", screen);
                    Assert.Contains("Challenge(Clone)/unit0/unitNumText: 3", _game.Screen());   // the level slider, at the highest level open
                    // Moving the slider to level 1 lowers the opponent's unit count from 3 to 2.
                    _game.Do("type Challenge/levelSlider 1");
                    Assert.Contains("Challenge(Clone)/unit0/unitNumText: 2", _game.Screen());
                    _game.Do("type Challenge/levelSlider 2");

                    _game.Do("send Challenge OnStartButtonClick");
                    _game.Do("frames 120");
                    // Level 2 chosen on the slider gives an opponent of 4 units and the battle
                    // runs against sector 1002.
                    Assert.Contains("battleStart/opponentNamePlate/start: 4", _game.Screen());
                    _game.Do("click battleStart/attackerPosition1");
                    _game.Do("frames 30");
                    _game.Do("send BattleStartUnitPage OnSubmitClick");
                    _game.Do("frames 30");
                    var battle = JObject.Parse((string)Sends("startBattle", "click battleStart/startButton")["params"]);
                    Assert.Equal(1002, (int)battle["_sectorID"]);
                    _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", 3000);
                });
            }
            finally
            {
                // The map is already closed by OnMap, so only the user's iteration and challenge
                // level are reset.
                Models(@"{""user"":{""iteration"":1,""challengeLevel"":0}}");
            }
        }

        [Fact]
        public void OutpostRobbersAreFoughtAndARoadblockFightIsWatched()
        {
            try
            {
                // An active cig transport whose times are written relative to $now, with a
                // dtBlocked in the past.
                Outposts(6, @"{""outpostID"":5,""wareType"":""cig"",""status"":""active"",""amount"":20,
                    ""dtStart"":""$now-600"",""dtEnd"":""$now+3000"",""dtBlocked"":""$now-300""}");
                // Outpost sector 705 holds 3 trooper2 and transport sector 605 holds 4 gunners;
                // these counts are what the two details pages show.
                Models(@"{""map"":{""outpostSectors"":[{""sectorID"":705,""units"":{""trooper2"":3},""positions"":{""trooper2"":0},""dtEnd"":""$now+3600""}],
                    ""transportSectors"":[{""sectorID"":605,""units"":{""gunner"":4},""positions"":{""gunner"":1}}]}}");
                OnMap(() =>
                {
                    // The robbed outpost's region carries a robbery icon with a countdown.
                    Assert.Contains("map/region5/robberyIcon/countdown: ", _game.Screen());
                    Tap("region5/region");
                    var screen = _game.Screen();
                    Assert.Contains("OutpostDetailsPage(Clone)/_txtUnitNum: 3", screen);
                    _game.Do("send OutpostDetailsPage OnStartBattleClick");
                    _game.Do("frames 120");
                    _game.Do("click battleStart/attackerPosition1");
                    _game.Do("frames 30");
                    _game.Do("send BattleStartUnitPage OnSubmitClick");
                    _game.Do("frames 30");
                    var battle = JObject.Parse((string)Sends("startBattle", "click battleStart/startButton")["params"]);
                    // Fighting the robbers starts a battle against the outpost sector 705.
                    Assert.Equal(705, (int)battle["_sectorID"]);
                    _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", 3000);
                    // Going home closes the battle report while the map stays open for the next
                    // tap.
                    _game.Home();

                    // the blocked transport on its way, and the fight for its roadblock that someone started
                    Tap("map/cig");
                    // The transport details page shows the 4 gunners of sector 605.
                    Assert.Contains("TransportDetailsPage(Clone)/_txtUnitNum: 4", _game.Screen());
                    // The model change itself is the action: an active battle on sector 605
                    // arriving while the details page is open makes the client ask for that
                    // battle's info.
                    var watched = Sends("getBattleInfo", () => Models(@"{""map"":{""activeBattles"":{""605"":{""sectorID"":605,""battleID"":77,""dtEnd"":""$now+60""}}}}"));
                    Assert.Equal("77", (string)watched["battleID"]);
                    _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/username: "), "the watched fight");
                    // The watched fight plays and then closes by itself within the limit.
                    _game.Until(() => !_game.Screen().Contains("battlePlay/"), "the end of the watched fight", 3000);
                });
            }
            finally
            {
                _game.Home();
                // Sectors and active battles are emptied before the outposts are reset, so no
                // robbery or roadblock is left on the map.
                Models(@"{""map"":{""outpostSectors"":[],""transportSectors"":[],""activeBattles"":{}}}");
                Outposts(1, null);
            }
        }

        [Fact]
        public void AHappeningShowsItsWarmUpPrizesThenItsLiveLeaderboard()
        {
            // The player's quests are kept so the finally block can restore them.
            var quests = (JArray)_game.Server.GetModel("user")["quests"];
            try
            {
                // a quest of the player's asks for a visit to the happening
                var visit = new JArray(quests.Append(JObject.Parse(@"{""questID"":30,""iconID"":30,""isDaily"":false,""trackSort"":3,
                    ""reward"":{""clazz"":""resource"",""type"":""money"",""amount"":100},""dtEnd"":null,""isNew"":false,
                    ""objectives"":[{""objectiveID"":30,""clientType"":""texas"",""progress"":0,""required"":1}]}")));
                // The quest list with the added visit quest is sent together with a happening in
                // warm-up that ends in an hour.
                Models(@"{""user"":{""quests"":" + visit + @"},""all"":{""happening"":{""id"":3,""type"":""battle"",""status"":""warmup"",""dtEnd"":""$now+3600""}}}");
                OnMap(() =>
                {
                    Assert.Contains("map/happeningRegion/countdown: ", _game.Screen());
                    // Tapping the happening region reports progress of type texas, the clientType
                    // of the added quest's objective.
                    Assert.Equal("texas", (string)Sends("addQuestProgress", "send GameController/map ProcessTouch happeningRegion/region")["type"]);
                    _game.Do("frames 30");
                    var screen = _game.Screen();
                    Assert.Contains("window UiController/_content/window/content/HappeningWarmupPage", screen);
                    // The warm-up page lists a first prize of 100.
                    Assert.Contains("HappeningWarmupPage(Clone)/firstAmount: 100", screen);
                    _game.Home();

                    // Once the happening is active, the same tap asks for its ranking instead of
                    // opening the warm-up page.
                    Models(@"{""all"":{""happening"":{""id"":3,""type"":""battle"",""status"":""active"",""dtEnd"":""$now+3600""}}}");
                    var sent = Sends("getRankingHappening", "send GameController/map ProcessTouch happeningRegion/region");
                    Assert.Equal("happening", (string)sent["type"]);
                    _game.Until(() => _game.Screen().Contains("previewProfilesContainer/top1/player/top: Carol"), "the leaderboard");
                    Assert.Contains("previewProfilesContainer/top2/amount: 50", _game.Screen());
                });
            }
            finally
            {
                _game.Home();
                // The original quests are sent back and the happening is removed.
                Models(@"{""user"":{""quests"":" + quests + @"},""all"":{""happening"":null}}");
            }
        }

        [Fact]
        public void XmasStarsAreShownAndTheirRewardClaimed()
        {
            try
            {
                // Ten stars out of ten needed make the reward claimable.
                Models(@"{""user"":{""xmasEvent"":{""stars"":10,""starsNeeded"":10}}}");
                _game.Home();
                // The Christmas object is tapped through the town's ProcessTouch with a position
                // and the object's path.
                _game.Do("send GameController/town ProcessTouch 0,0 specialEvents/xmas");
                _game.Do("frames 10");
                var screen = _game.Screen();
                Assert.Contains("XmasEventPage(Clone)/progressText: 10 / 10", screen);
                // The newline right after the button's name means it carries no "(disabled)"
                // suffix.
                Assert.Contains("button UiController/_content/window/content/XmasEventPage(Clone)/claimReward\n", screen);
                Assert.Equal("xmasStars", (string)Sends("claimXmasReward", "send XmasEventPage OnClaimRewardClick")["tokenName"]);
                // After claiming, progress drops to 0 of 10 and the claim button is disabled
                // again.
                _game.Until(() => _game.Screen().Contains("XmasEventPage(Clone)/progressText: 0 / 10"), "the claimed reward");
                Assert.Contains("XmasEventPage(Clone)/claimReward (disabled)", _game.Screen());
            }
            finally
            {
                _game.Home();
                Models(@"{""user"":{""xmasEvent"":null}}");
            }
        }

        [Fact]
        public void TheXmasBossIsFoughtOrItsFightWatched()
        {
            try
            {
                Models(@"{""user"":{""xmasEvent"":{""stars"":0,""starsNeeded"":10}},""map"":{""bossSectors"":[
                    {""sectorID"":301,""units"":{""trooper2"":5},""positions"":{""trooper2"":0},""state"":40,""moneyReward"":1000}]}}");
                // The boss sector 301 holds 5 trooper2 and a state of 40, shown as 40% progress on
                // the boss page.
                _game.Home();
                _game.Do("send GameController/town ProcessTouch 0,0 specialEvents/xmas/frosty");
                _game.Do("frames 10");
                var screen = _game.Screen();
                Assert.Contains("XmasBossDetailsPage(Clone)/txtUnitNum: 5", screen);
                Assert.Contains("XmasBossDetailsPage(Clone)/progressText: 40%", screen);
                _game.Do("send XmasBossDetailsPage OnStartBattleClick");
                _game.Do("frames 120");
                _game.Do("click battleStart/attackerPosition1");
                _game.Do("frames 30");
                _game.Do("send BattleStartUnitPage OnSubmitClick");
                _game.Do("frames 30");
                var battle = JObject.Parse((string)Sends("startBattle", "click battleStart/startButton")["params"]);
                // Fighting the boss starts a battle against its sector 301.
                Assert.Equal(301, (int)battle["_sectorID"]);
                _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", 3000);
                _game.Home();

                // a fight against the boss under way: the tap shows it
                Models(@"{""map"":{""activeBattles"":{""301"":{""sectorID"":301,""battleID"":78,""dtEnd"":""$now+60""}}}}");
                // With a battle active on sector 301, the same tap on the boss asks for that
                // battle's info, with battleID 78, instead of opening the boss page.
                Assert.Equal("78", (string)Sends("getBattleInfo", "send GameController/town ProcessTouch 0,0 specialEvents/xmas/frosty")["battleID"]);
                _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/username: "), "the watched fight");
                _game.Until(() => !_game.Screen().Contains("battlePlay/"), "the end of the watched fight", 3000);
            }
            finally
            {
                _game.Home();
                // The event, boss sectors and active battles are all cleared so no Christmas
                // objects remain for later facts.
                Models(@"{""user"":{""xmasEvent"":null},""map"":{""bossSectors"":[],""activeBattles"":{}}}");
            }
        }
    }
}
