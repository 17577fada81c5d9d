/*
 * drives the booted game through its battle features with device commands, then checks the text
 * dump from Screen and the fields of the requests the server received, read through Sent, Count
 * and Sends. Every test in the class gets the same Game instance, shared across the "game"
 * collection, so each test starts from Home and most end in the town through Home or BackToTown.
 * Helpers build on each other: OpenAttackOnDuelOpponent starts from OpenPvp, and PlaceUnits needs
 * the attack setup already open. The duel test sets its server change back in a finally block.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // Battles: attack setup and start, boosters, watching a battle, the report, town defense, the battle reports,
    // revenge, the PvP duel and the battle guide.
    [Collection("game")]
    public sealed class BattleTests
    {
        /// <summary>
        /// frame cap for waits that span a whole battle or replay, used instead of the Until
        /// default of 900 frames.
        /// </summary>
        private const int BattleFrames = 2400;
        /// <summary>
        /// xUnit hands every class in the "game" collection this same instance, so screens, models
        /// and server data carry over from one test to the next.
        /// </summary>
        private readonly Game _game;

        public BattleTests(Game game)
        {
            _game = game;
        }

        private void OpenPvp()
        {
            _game.Do("send main/bottomRight OnOpenPvpClick");
            // the duel page is a window, so the wait looks for its path under the UI controller's
            // window content.
            _game.Until(() => _game.Screen().Contains("window UiController/_content/window/content/PvPDetailsPage"), "the duel page");
        }

        private void OpenAttackOnDuelOpponent()
        {
            OpenPvp();
            _game.Do("send PvPDetailsPage OnStartBattleClick");
            // the setup counts as open once the opponent plate shows the name Rival, the opponent
            // the duel page offers.
            _game.Until(() => _game.Screen().Contains("battleStart/opponentNamePlate/username: Rival"), "the attack setup");
            _game.Do("frames 120");   // the camera pans to the battle field
        }

        // opens the battle reports on their first tab, the own battles
        private void OpenBattleReports()
        {
            // the count is taken before the menu opens, so the wait below needs a getBattles
            // request made by this call and not one left from an earlier test.
            int before = _game.Count("getBattles");
            _game.Do("send main/bottomRight OnShowMainMenuClick");
            _game.Do("frames 10");
            _game.Do("send MenuPage OnShowBattleReportsClick");
            _game.Do("click reportsNavItem");
            _game.Until(() => _game.Count("getBattles") > before, "request getBattles");
            // a request received does not mean the list has rendered, so the wait also needs the
            // Lost entry on screen.
            _game.Until(() => _game.Screen().Contains("ReportsEntry/state/stateButtonText: Lost"), "the own battles");
        }

        // runs the device command and waits until the server got the action it sends; returns the action's fields
        private JObject Sends(string command, string action) => _game.Sends(action, command);

        // places the amount of the first free unit type on the attack position, as the unit page submits it
        private void PlaceUnits(int position, int amount)
        {
            // the position's object name is built from the number, so position 2 gives
            // attackerPosition2.
            _game.Do("click attackerPosition" + position);
            _game.Do("frames 5");
            _game.Do("type BattleStartUnitPage/input " + amount);
            // the typed amount is followed by the input's change event and only then by the
            // submit, the order in which a player's typing reaches the page.
            _game.Do("send BattleStartUnitPage OnInputChange");
            _game.Do("send BattleStartUnitPage OnSubmitClick");
            _game.Do("frames 5");
        }

        // back from a battle view to the town, as the back key does (again where a transition was still running)
        private void BackToTown()
        {
            _game.Home();
            // up to three Escape presses follow Home, each with 60 frames, and the loop stops as
            // soon as the HUD coins text is on screen.
            for (int i = 0; i < 3 && !_game.Screen().Contains("_headUpDisplay/main/topLeft/coins"); i++)
            {
                _game.Do("key Escape");
                _game.Do("frames 60");
            }
            // a test that cannot get back to the town fails here rather than leaving the next test
            // on the wrong screen.
            Assert.Contains("_headUpDisplay/main/topLeft/coins", _game.Screen());
        }

        private void WaitForReport()
        {
            // a report only follows a whole battle, hence the BattleFrames cap.
            _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", BattleFrames);
        }

        [Fact]
        public void AnAttackGoesOutWithTheUnitsPlacedOnTheirPositionsAndEndsInTheReport()
        {
            _game.Home();
            OpenAttackOnDuelOpponent();
            // position 2 shows a +10% bonus on the setup before any unit is placed.
            Assert.Contains("battleStart/attackerPosition2/bonusText: +10%", _game.Screen());
            // the count is read from the model before placing, so the plate check holds for any
            // stock: with 10 units, placing 3 leaves 7.
            int units = drataVio.models.UnitClass.BATTLE.GetUnitCount();
            PlaceUnits(2, 3);
            var screen = _game.Screen();
            Assert.Contains("battleStart/ownNamePlate/current: " + (units - 3), screen);
            Assert.Contains("button GameController/town/battleController/battleStart/startButton", screen);

            // the startBattle request carries a params field that is itself a JSON string, hence
            // the second parse; units and positions are maps keyed by unit type.
            var sent = JObject.Parse((string)Sends("click battleStart/startButton", "startBattle")["params"]);
            Assert.Equal(500, (int)sent["_sectorID"]);
            Assert.Equal(3, (int)sent["_units"]["trooper"]);
            Assert.Equal(2, (int)sent["_positions"]["trooper"]);
            Assert.Equal(2001, (int)sent["_defenderUserID"]);

            // the live battle plays the server's turns, then the report shows its result
            _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/current: 2"), "the first turn", BattleFrames);
            WaitForReport();
            screen = _game.Screen();
            Assert.Contains("BattleReport(Clone)/resultText: You won the duel!", screen);
            Assert.Contains("BattleReport(Clone)/money/_textNum: 50", screen);
            Assert.Contains("BattleReport(Clone)/rankPoints/_textNum: 5", screen);
            Assert.Contains("BattleReport(Clone)/myUnit0/unitNumbers: 3/3", screen);   // the troopers sent, all back
            // all 5 of the opponent's units are lost, shown as 0 of 5.
            Assert.Contains("BattleReport(Clone)/opponentUnit0/unitNumbers: 0/5", screen);
            _game.Home();
        }

        [Fact]
        public void ABoosterIsSwitchedOnAndChargesOfAnotherAreBought()
        {
            _game.Home();
            // the server gives the player 50 coins and one power charge; Refresh waits for the
            // game's refresh request, so the setup opened next shows these values.
            _game.Refresh(@"{""user"":{""coin"":50,""boosterItems"":{""power"":1}}}");
            OpenAttackOnDuelOpponent();
            Assert.Contains("battleStart/booster/power/countText: 1", _game.Screen());
            // power has a charge, so the tap switches it on and the hint names its effect.
            _game.Do("send battleStart/booster/power OnClick");
            Assert.Contains("battleStart/booster/power/hintText: +10% power", _game.Screen());

            // no charges left: the tap opens the page to buy some
            _game.Do("send battleStart/booster/health OnClick");
            // one charge of health costs 5 coins on the buy page.
            Assert.Contains("BattleBoosterPage(Clone)/coinAmount: 5", _game.Screen());
            var sent = Sends("send BattleBoosterPage OnBuyBoosterClick", "buyBoosterItem");
            Assert.Equal("health", (string)sent["type"]);
            // the charge count arrives as the string "1", so it is compared as a string.
            Assert.Equal("1", (string)sent["charges"]);
            // the coins are checked on the model, 50 minus the 5 paid giving 45, and the wait
            // covers the time until the server's answer arrives.
            _game.Until(() => drataVio.models.Models.user.coin == 45, "the charge paid");
            Assert.Equal(1, drataVio.models.Models.user.boosterItems["health"]);
            BackToTown();
        }

        [Fact]
        public void ChargesCostingMoreCoinsThanThePlayerHasOpenTheCoinShopInstead()
        {
            _game.Home();
            _game.Refresh(@"{""user"":{""coin"":50,""boosterItems"":{""power"":1}}}");
            OpenAttackOnDuelOpponent();
            _game.Do("send battleStart/booster/health OnClick");
            // 20 charges at 5 coins each make 100, more than the 50 coins the refresh gave.
            _game.Do("type BattleBoosterPage/input 20");
            _game.Do("send BattleBoosterPage OnInputChange");
            Assert.Contains("BattleBoosterPage(Clone)/coinAmount: 100", _game.Screen());
            int before;
            // Requests is filled by the server's RequestReceived handler, which takes the same
            // lock, so the count and the later scan are read under it.
            lock (_game.Requests) before = _game.Requests.Count;
            _game.Do("send BattleBoosterPage OnBuyBoosterClick");
            // the 30 frames give any purchase request time to arrive before the check below.
            _game.Do("frames 30");
            Assert.Contains("window Fullscreen/Shop", _game.Screen());
            // Skip(before) limits the check to requests made after the buy click.
            lock (_game.Requests) Assert.DoesNotContain(_game.Requests.Skip(before), r => r.action == "buyBoosterItem");
            BackToTown();
        }

        [Fact]
        public void TheTownDefenseIsPlacedAndSavedWithItsBoosters()
        {
            _game.Home();
            _game.Do("send _headUpDisplay ShowDefense");
            // the setup is ready when the own plate's start value equals the player's defense unit
            // count from the model.
            _game.Until(() => _game.Screen().Contains("battleDefense/ownNamePlate/start: " + drataVio.models.UnitClass.DEFENSE.GetUnitCount()), "the defense setup");
            _game.Do("frames 120");
            _game.Do("click battleDefense/position0");
            Assert.Contains("BattleDefenseUnitPage(Clone)/damageMatrix/trooper/ratioText: 1 : 1", _game.Screen());
            _game.Do("type BattleDefenseUnitPage/input 2");
            _game.Do("send BattleDefenseUnitPage OnInputChange");
            // two trooper2 units are saved to position 0 before the booster is switched on.
            _game.Do("send BattleDefenseUnitPage OnSaveSetupClick");
            _game.Do("send battleDefence/booster/power OnClick");
            // setTownDefense carries its data like startBattle, as a JSON string in params, with
            // the boosters as an array.
            var sent = JObject.Parse((string)Sends("send battleDefense OnSaveDefenseClick", "setTownDefense")["params"]);
            Assert.Equal(2, (int)sent["_units"]["trooper2"]);
            Assert.Equal(0, (int)sent["_positions"]["trooper2"]);
            Assert.Equal("power", (string)sent["_boosters"][0]);
            _game.Do("frames 30");
            BackToTown();
            _game.Do("send _headUpDisplay ShowDefense");   // the saved defense opens again, every type on its position
            _game.Until(() => _game.Screen().Contains("battleDefense/ownNamePlate/start: " + drataVio.models.UnitClass.DEFENSE.GetUnitCount()), "the saved defense");
            BackToTown();
        }

        [Fact]
        public void TheBattleGuideShowsTheChapterOfTheChosenUnit()
        {
            _game.Home();
            OpenAttackOnDuelOpponent();
            // position 0 opens the unit page with specops in its damage matrix.
            _game.Do("click attackerPosition0");
            Assert.Contains("BattleStartUnitPage(Clone)/damageMatrix/specops/ratioText: 1 : 1", _game.Screen());
            _game.Do("send BattleStartUnitPage OnHelpClick");
            _game.Do("frames 10");
            Assert.Contains("BattleGuide(Clone)/content2D/text: The Trooper attacks, and the Trooper2 defends against it.", _game.Screen());
            // the guide's first page names the Trooper and Trooper2 pair; the enter button turns
            // to the page after it.
            _game.Do("click BattleGuide/content2D/enterButton");
            _game.Do("frames 10");
            Assert.Contains("BattleGuide(Clone)/content2D/text: Watch the Trooper fight the Trooper2.", _game.Screen());
            // the guide closes first, then the unit page's window through its content's close
            // handler, and only then the setup's own close button.
            _game.Do("click BattleGuide/closeButton");
            _game.Do("send _content/window OnCloseClick");
            _game.Do("frames 30");
            _game.Do("click battleStart/closeButton");   // leaves the attack setup
            _game.Until(() => !_game.Screen().Contains("battleStart/opponentNamePlate"), "the attack setup left");
            BackToTown();
        }

        [Fact]
        public void TheBattleReportsListOwnBattlesRevengesAndGroupWarBattles()
        {
            _game.Home();
            OpenBattleReports();
            // getBattles sends the player's user ID 1001 as a string.
            Assert.Equal("1001", (string)_game.Sent("getBattles")["userID"]);
            Assert.Contains("ReportsEntry/opponent/opponentName: Rival", _game.Screen());

            // both counts are taken before switching tabs, so each wait needs a request made by
            // its own tab click.
            int revenges = _game.Count("getPossibleRevenges"), groupWars = _game.Count("getGroupWarBattles");
            _game.Do("click revengeNavItem");
            _game.Until(() => _game.Count("getPossibleRevenges") > revenges, "request getPossibleRevenges");
            _game.Until(() => _game.Screen().Contains("RevengeEntry/opponent/opponentName: Rival"), "the revenges");
            _game.Do("click groupWarNavItem");
            _game.Until(() => _game.Count("getGroupWarBattles") > groupWars, "request getGroupWarBattles");
            _game.Do("frames 10");
            // the group war tab is checked by its title alone, after 10 frames for the page to
            // redraw.
            Assert.Contains("text Fullscreen/BattleReportsPageController(Clone)/title: Group war reports", _game.Screen());

            // an entry opens its report
            _game.Do("click reportsNavItem");
            _game.Until(() => _game.Screen().Contains("ReportsEntry/state/stateButtonText: Lost"), "the own battles again");
            // the details button of the Lost entry asks for battle 2, and the report for it says
            // the town was raided.
            Assert.Equal("2", (string)Sends("send ReportsEntry OnDetailsButtonClick", "getBattleInfo")["battleID"]);
            _game.Until(() => _game.Screen().Contains("BattleReport(Clone)/resultText: Your town was raided."), "the report");
            _game.Home();
        }

        [Fact]
        public void TheReportOfALostDefenseIsReplayedAndOffersRevenge()
        {
            _game.Home();
            OpenBattleReports();
            _game.Do("send ReportsEntry OnDetailsButtonClick");
            _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport(Clone)"), "the report");
            var screen = _game.Screen();
            Assert.Contains("button Fullscreen/BattleReport(Clone)/startRevenge", screen);
            Assert.DoesNotContain("adsButton", screen);   // no ad is available: no double loot

            // the play button replays the report's battle, which ends in a report again.
            _game.Do("send BattleReport OnPlayClick");
            // the attacker's plate is on the left, the player's own defense on the right
            _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/username: Tester"), "the replay");
            _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/current: 0"), "the replayed turns", BattleFrames);
            WaitForReport();

            // the revenge button on the report asks for the opponent of battle 2 and opens the
            // revenge page on Rival.
            Assert.Equal("2", (string)Sends("send BattleReport OnStartRevengeClick", "getRevengeOpponent")["battleID"]);
            _game.Until(() => _game.Screen().Contains("RevengeDetailsPage(Clone)/txtOpponentName: Rival"), "the revenge page");
            _game.Home();
        }

        [Fact]
        public void ARevengeIsTakenOnTheAttacker()
        {
            _game.Home();
            OpenBattleReports();
            _game.Do("click revengeNavItem");
            _game.Until(() => _game.Screen().Contains("RevengeEntry/opponent/opponentName: Rival"), "the revenges");
            _game.Do("send RevengeEntry OnRevengeButtonClick");
            _game.Until(() => _game.Screen().Contains("RevengeDetailsPage(Clone)/txtUnitNum: 5"), "the revenge page");
            _game.Do("send RevengeDetailsPage OnStartBattleClick");
            _game.Until(() => _game.Screen().Contains("battleStart/opponentNamePlate/username: Rival"), "the attack setup");
            _game.Do("frames 120");
            // 2 units on position 1, so the request below must show 2 troopers at position 1.
            PlaceUnits(1, 2);
            var sent = JObject.Parse((string)Sends("click battleStart/startButton", "startBattle")["params"]);
            // the revenge goes to sector 501 and names the battle it avenges, 2, as
            // _originalBattleID.
            Assert.Equal(501, (int)sent["_sectorID"]);
            Assert.Equal(2, (int)sent["_originalBattleID"]);
            Assert.Equal(2, (int)sent["_units"]["trooper"]);
            Assert.Equal(1, (int)sent["_positions"]["trooper"]);
            WaitForReport();
            _game.Home();
        }

        [Fact]
        public void AnAttackOnThePlayersTownIsAnnouncedAndWatched()
        {
            _game.Home();
            // the server pushes a battleStartEvent for sector 500 and battle 2, ending 60 seconds
            // from now, written with the round-trip "o" pattern.
            _game.Server.PushEvents(@"{""$type"":""battleStartEvent"",""battleStart"":{""sectorID"":500,""battleID"":2,""dtEnd"":""" +
                System.DateTime.UtcNow.AddSeconds(60).ToString("o") + @"""}}");
            _game.Do("frames 10");
            _game.Do("send bottomRight OnShowMainMenuClick");   // queued popups show when a screen closes
            _game.Do("frames 10");
            // Escape closes the main menu again.
            _game.Do("key Escape");
            // up to 10 rounds of 10 frames; where another feedback shows instead of the attack
            // notice, its next button is pressed to get past it.
            for (int i = 0; i < 10 && !_game.Screen().Contains("UnderAttackFeedback(Clone)/text: Tester, your town is under attack!"); i++)
            {
                _game.Do("frames 10");   // past the popups queued before it
                if (!_game.Screen().Contains("UnderAttackFeedback") && drataVio.App.instance.feedback.gameObject.activeSelf)
                    _game.Do("send App/feedback OnNextClick");
            }
            Assert.Contains("UnderAttackFeedback(Clone)/text: Tester, your town is under attack!", _game.Screen());
            // ShowBattle asks for battle 2, the one named in the event.
            Assert.Equal("2", (string)Sends("send UnderAttackFeedback ShowBattle", "getBattleInfo")["battleID"]);
            _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/username: Tester"), "the battle");
            _game.Until(() => _game.Screen().Contains("battlePlay/opponentNamePlate/current: 0"), "the server's turns", BattleFrames);
            // a battle already over is watched as a replay: it ends back in the town, without a report
            _game.Until(() => _game.Screen().Contains("UiController/_headUpDisplay/main/topLeft/coins"), "the town", BattleFrames);
            Assert.DoesNotContain("window Fullscreen/BattleReport", _game.Screen());
        }

        [Fact]
        public void TheDuelOpponentIsChangedForCoinsOrByAToken()
        {
            _game.Home();
            OpenPvp();
            Assert.Contains("PvPDetailsPage(Clone)/_txtOpponentName: Rival", _game.Screen());
            Assert.NotNull(_game.Sent("getDuelOpponent"));
            _game.Server.Change(JObject.Parse(@"{""user"":{""changeOpponentToken"":1,""coin"":50}}"));   // comes with the next answer
            // the finally sets the token back to 0 on the server even where an assert fails, so
            // later tests start without a free change.
            try
            {
                _game.Do("send PvPDetailsPage OnChangeOpponentClick");
                _game.Do("frames 5");
                // without a token the change asks for 5 coins in the dialog, and its first button
                // confirms.
                Assert.Contains("App/dialog/coinsNum: 5", _game.Screen());
                Sends("click App/dialog/btn1", "changeDuelOpponent");
                _game.Until(() => _game.Screen().Contains("PvPDetailsPage(Clone)/_txtOpponentName: Rival Two"), "the new opponent");
                // 50 coins minus the 5 paid.
                Assert.Equal(45, drataVio.models.Models.user.coin);
                _game.Do("frames 30");

                // the player has a change token now: the change costs no coins
                _game.Do("send PvPDetailsPage OnChangeOpponentClick");
                _game.Do("frames 5");
                Assert.Contains("App/dialog/message: Find another opponent? Free changes: 1", _game.Screen());
                Sends("click App/dialog/btn1", "changeDuelOpponentWithToken");
                // the second change goes out as changeDuelOpponentWithToken, and the wait sees the
                // token count drop from 1 to 0.
                _game.Until(() => drataVio.models.Models.user.changeOpponentToken == 0, "the token used");
            }
            finally
            {
                _game.Server.Change(JObject.Parse(@"{""user"":{""changeOpponentToken"":0}}"));
            }
            _game.Home();
        }
    }
}
