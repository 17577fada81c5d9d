/*
 * Drives the home town and the units through a running game, asserting on the texts and buttons
 * the screen reports and on the requests the server receives. A test changes the server models
 * with Models, issues device commands with Do or Sends, and waits with Until for the game to catch
 * up. The Game instance is shared across the test collection, so screen and model state carry over
 * between tests. For that reason each test starts with Home, and the tests that change buildings
 * or units write the saved values back at the end.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    // The home town and the units: the building menu, collecting production, upgrades, running jobs, decorations,
    // visits, recruiting and training. A tap in town is the TownController's ProcessTouch with the object it hits.
    [Collection("game")]
    public sealed class TownTests
    {
        /// <summary>
        /// xUnit hands this same instance to every test in the collection, so what one test leaves
        /// on the server is what the next one finds.
        /// </summary>
        private readonly Game _game;

        public TownTests(Game game)
        {
            _game = game;
        }

        /// <summary>
        /// Path prefix of every element in the building menu; asserting that no screen line
        /// contains it means the menu is closed.
        /// </summary>
        private const string Menu = "UiController/_headUpDisplay/buildingMenu/";

        // TOWN-1
        [Fact]
        public void TappingABuildingOpensItsMenuAndTheGroundClosesIt()
        {
            // Returns to the home town so taps and screen paths start from a known view, whatever
            // the previous test left open.
            _game.Home();
            Assert.Contains("text GameController/town/main/infoText: 1", _game.Screen());

            // ProcessTouch takes a screen point and the path of the object the tap hit; the main
            // building's menu has no barracks button.
            _game.Do("send GameController/town ProcessTouch 100,100 town/main/built/model");
            var screen = _game.Screen();
            Assert.Contains("text " + Menu + "_textTitle: Main (Level 1)", screen);
            Assert.DoesNotContain(Menu + "_btnBarracks", screen);

            // The barracks are still at level 0 and are tapped through their for-sale sign, yet
            // the menu already offers recruiting.
            _game.Do("send GameController/town ProcessTouch 100,100 town/barracks/forSaleIcon/sign");
            screen = _game.Screen();
            Assert.Contains("text " + Menu + "_textTitle: Barracks (Level 0)", screen);
            Assert.Contains("button " + Menu + "_btnBarracks", screen);
            Assert.DoesNotContain(Menu + "_btnTraining", screen);

            _game.Do("send buildingMenu OnBarracksClick");
            Assert.Contains("window UiController/_content/window/content/RecruitUnitsPage", _game.Screen());
            _game.Home();

            // Tapping the town object itself, the ground, closes the menu.
            _game.Do("send GameController/town ProcessTouch 100,100 GameController/town");
            Assert.DoesNotContain(Menu, _game.Screen());
        }

        // TOWN-2
        [Fact]
        public void ProductionIsCollectedByItsIconInTownAndAllAtOnceInTheMoneyOverview()
        {
            _game.Home();
            // Tattoo holds 150 and tabledance 80, and the town has 500 money, so each collection
            // step has a known total.
            Models(@"{""wares"":{""buildings"":{""tattoo"":150,""tabledance"":80}},""town"":{""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");

            // Collecting one building sends only that building's type: 500 + 150 = 650.
            Assert.Equal("tattoo", (string)Sends("transferWares", "send GameController/town ProcessTouch 200,300 town/tattoo/waresIcon")["type"]);
            _game.Until(() => _game.Screen().Contains("topLeft/money: 650"), "the money collected");

            _game.Do("send topLeft OnShowMoneyInfoClick");
            // The storage cap is 1,000, which the next test fills to provoke the full-storage
            // refusal.
            Assert.Contains("text UiController/_content/window/content/MoneyPage(Clone)/storageText: 650 / 1,000", _game.Screen());
            // Fetching all picks up the 80 left in tabledance: 650 + 80 = 730, and the overview's
            // total drops to 0.
            Sends("transferAllWares", "send MoneyPage OnFetchAllClick");
            _game.Until(() => _game.Screen().Contains("MoneyPage(Clone)/totalStorage: 0 / 400"), "the overview emptied");
            Assert.Contains("topLeft/money: 730", _game.Screen());

            // nothing left to fetch: the overview sends nothing
            int sent;
            // Requests is read under its own lock, as every access here does; the count before the
            // click is the baseline.
            lock (_game.Requests) sent = _game.Requests.Count(r => r.action == "transferAllWares");
            _game.Do("send MoneyPage OnFetchAllClick");
            // Thirty frames give a request time to appear, so an unchanged count shows that none
            // was sent.
            _game.Do("frames 30");
            lock (_game.Requests) Assert.Equal(sent, _game.Requests.Count(r => r.action == "transferAllWares"));
            _game.Home();
        }

        // what the town refuses before anything is sent: collecting into a full storage, recruiting no units
        [Fact]
        public void AFullStorageAndNoUnitsAreRefusedBeforeSending()
        {
            _game.Home();
            // Money 1,000 already fills the 1,000 storage, so the tattoo's 150 cannot fit; 5
            // battle units are recruitable.
            Models(@"{""wares"":{""buildings"":{""tattoo"":150}},""town"":{""next"":{},""recruitableUnits"":{""battle"":5,""defense"":0},
                ""wares"":{""money"":1000,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");
            // Counts both refused actions together, so a single before and after comparison covers
            // the whole test.
            int Sent() { lock (_game.Requests) return _game.Requests.Count(r => r.action == "transferWares" || r.action == "recruitUnits"); }
            int before = Sent();

            _game.Do("send GameController/town ProcessTouch 200,300 town/tattoo/waresIcon");
            _game.Do("frames 30");
            Assert.Contains("text App/dialog/title: Storage full", _game.Screen());
            // Closes the storage dialog so the units page can open.
            _game.Do("click App/dialog/btn1");

            _game.Do("send middleLeft OnUnitsClick");
            // Typing 9 is clamped to the 5 recruitable units.
            _game.Do("type RecruitUnitsPage/inputNum 9");
            _game.Do("send RecruitUnitsPage OnInputValueChanged");
            Assert.Contains("RecruitUnitsPage(Clone)/inputNum: 5", _game.Screen());   // no more than the barracks take
            // With 0 units the recruit button is disabled; the click is still sent to prove the
            // page itself sends nothing.
            _game.Do("type RecruitUnitsPage/inputNum 0");
            _game.Do("send RecruitUnitsPage OnInputValueChanged");
            Assert.Contains("RecruitUnitsPage(Clone)/btnRecruit/button (disabled)", _game.Screen());
            _game.Do("send RecruitUnitsPage OnRecruitUnitsClick");
            _game.Do("frames 30");
            Assert.Equal(before, Sent());
            _game.Home();
        }

        // TOWN-3
        [Fact]
        public void AnUpgradeStartsWithMoneyOrCoinsAndCoinsFinishIt()
        {
            _game.Home();
            // The saved buildings are written back at the end, since the barracks and the wall are
            // upgraded here.
            var buildings = _game.Server.GetModel("town")["buildings"];
            // An empty next clears running jobs, so the barracks job gets nextID 1.
            Models(@"{""user"":{""coin"":50},""town"":{""next"":{},""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");
            const string page = "UiController/_content/window/content/BuildingUpgradePage(Clone)/";

            _game.Do("send GameController/town ProcessTouch 100,100 town/barracks/forSaleIcon/sign");
            _game.Do("send buildingMenu OnBuildingInfoClick");
            Assert.Contains("text " + page + "btnUpgrade/label: Upgrade", _game.Screen());
            // Upgrading the barracks with money costs 100: 500 becomes 400.
            Assert.Equal("barracks", (string)Sends("upgradeBuilding", "send BuildingUpgradePage OnUpgradeButtonClick")["type"]);
            _game.Until(() => _game.Screen().Contains(page + "btnUpgrade/label: Complete"), "the upgrade running");
            var screen = _game.Screen();
            // The countdown reads 10m 00s, or a few seconds less once frames have passed.
            Assert.Matches("countdown: (10m 00s|9m 5.s)", screen);
            Assert.Contains("topLeft/money: 400", screen);
            Assert.DoesNotContain("adsFreeComplete", screen);   // no ad is available: neither the video shortcut nor its time

            // While the upgrade runs the button reads Complete, and pressing it asks for coins to
            // finish job 1; 50 coins become 48.
            _game.Do("send BuildingUpgradePage OnUpgradeButtonClick");
            _game.Do("frames 10");
            Assert.Equal("1", (string)Sends("finishNext", "click App/dialog/btn1")["nextID"]);
            _game.Until(() => _game.Screen().Contains(page + "btnUpgrade/label: Upgrade"), "the upgrade finished");
            Assert.Contains("Barracks (Level 1)", _game.Screen());
            Assert.Contains("topLeft/coins: 48", _game.Screen());
            _game.Home();

            // the wall costs more money than the town holds: coins buy the rest and start it
            _game.Do("send GameController/town ProcessTouch 100,100 town/wall/forSaleIcon/sign");
            _game.Do("send buildingMenu OnBuildingInfoClick");
            _game.Do("send BuildingUpgradePage OnUpgradeButtonClick");
            _game.Do("frames 10");
            Assert.Contains("text App/dialog/title: Not enough resources", _game.Screen());
            // The dialog offers to buy the shortfall and start in one request.
            Assert.Equal("wall", (string)Sends("buyAndStartBuilding", "click App/dialog/btn1")["type"]);
            _game.Until(() => _game.Screen().Contains(page + "btnUpgrade/label: Complete"), "the wall upgrading");
            // 48 - 30 = 18 coins pay for the missing money, and all the money held is spent.
            Assert.Contains("topLeft/coins: 30", _game.Screen());   // 300 money missing: 1.5 hours of the town's 200 an hour
            Assert.Contains("topLeft/money: 0", _game.Screen());
            _game.Home();
            // Tapping the ground closes the building menu before the models are restored.
            _game.Do("send GameController/town ProcessTouch 100,100 GameController/town");
            // Restores the buildings and clears the wall's running job.
            Models(@"{""town"":{""next"":{},""buildings"":" + buildings + "}}");
        }

        // TOWN-4
        [Fact]
        public void TheRunningJobsListFinishesAJobWithCoins()
        {
            _game.Home();
            var buildings = _game.Server.GetModel("town")["buildings"];
            // A gym job running for 900 seconds, that is 15 minutes, with ID 7.
            Models(@"{""user"":{""coin"":50},""town"":{""next"":{""7"":{""nextID"":7,""clazz"":""building"",""type"":""gym"",""num"":0,""total"":0,
                ""dtStart"":""$now+0"",""dtEnd"":""$now+900"",""completed"":0}}}}");
            const string item = "UiController/_content/window/content/NextListPage(Clone)/itemContainer/NextListItem(Clone)/";

            _game.Do("send bottomLeft OnShowNextListClick");
            var screen = _game.Screen();
            Assert.Contains("text " + item + "_textType: Gym", screen);
            // Allows for a few seconds passing before the screen is read.
            Assert.Matches("_textCountdown: (15m 00s|14m 5.s)", screen);

            _game.Do("send NextListItem Complete");
            _game.Do("frames 10");
            // Finishing the job costs 3 coins: 50 becomes 47.
            Assert.Contains("text App/dialog/coinsNum: 3", _game.Screen());
            Assert.Equal("7", (string)Sends("finishNext", "click App/dialog/btn1")["nextID"]);
            // The list closes on its own once it has no jobs left.
            _game.Until(() => !_game.Screen().Contains("NextListPage"), "the list closed with its last job");
            Assert.Contains("topLeft/coins: 47", _game.Screen());
            // Checks the client's own model, not the screen: finishing the job raised the gym to
            // level 1.
            Assert.Equal(1, drataVio.models.Models.town.buildings["gym"].level);
            Models(@"{""town"":{""buildings"":" + buildings + "}}");
        }

        // TOWN-5
        [Fact]
        public void ADecorationIsBoughtInTheBuildOverlayAndSwitchedOffAndOn()
        {
            _game.Home();
            // An empty inventory puts Beer Garden up for sale; 500 money covers its cost of 200.
            Models(@"{""user"":{""townDecorationInventory"":{}},""town"":{""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");
            const string item = "UiController/_overlay/build/decorations/container/DecorationItem(Clone)/";

            _game.Do("send bottomLeft OnShowBuildMenuClick");
            _game.Do("frames 30");
            // Switches the build overlay to its decorations tab.
            _game.Do("send _overlay/build OnBuildTabClick build_decorations");
            var screen = _game.Screen();
            Assert.Contains("text " + item + "titleText: Beer Garden", screen);
            Assert.Contains("text " + item + "costsContainer/costs/_textCosts: 200", screen);

            // Buying decoration 1 takes 200 money (500 becomes 300); a bought decoration starts
            // switched on and no longer shows a cost.
            Assert.Equal("1", (string)Sends("buyTownDecoration", "send DecorationItem OnClick")["id"]);
            _game.Until(() => _game.Screen().Contains(item + "btnActivateText: Switch off"), "the decoration bought and on");
            Assert.DoesNotContain(item + "costsContainer/costs/_textCosts: 200", _game.Screen());
            Assert.Contains("topLeft/money: 300", _game.Screen());
            // The activate button toggles: the request it sends depends on the current state.
            Assert.Equal("1", (string)Sends("deactivateTownDecoration", "send DecorationItem OnActivateButtonClick")["id"]);
            _game.Until(() => _game.Screen().Contains(item + "btnActivateText: Switch on"), "the decoration off");
            Assert.Equal("1", (string)Sends("activateTownDecoration", "send DecorationItem OnActivateButtonClick")["id"]);
            _game.Until(() => _game.Screen().Contains(item + "btnActivateText: Switch off"), "the decoration on again");

            // The overlay slides out over several frames, so the test waits for its elements to
            // leave the screen.
            _game.Do("send _overlay/build SlideOut");
            _game.Until(() => !_game.Screen().Contains("_overlay/build/"), "the build overlay gone");
        }

        // TOWN-6
        [Fact]
        public void AnOwnDecorationShowsItsVisitorsAndItsTakingsAreCollected()
        {
            _game.Home();
            // The user owns decoration 1, and that decoration holds 50 money in takings.
            Models(@"{""user"":{""townDecorationInventory"":{""1"":true}},""wares"":{""decorations"":{""1"":50}},
                ""town"":{""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");

            // Tapping an owned decoration requests its visitors by decoration ID and opens the
            // list.
            Assert.Equal("1", (string)Sends("getVisitors", "send GameController/town ProcessTouch 300,300 town/decoration1")["decorationID"]);
            _game.Until(() => _game.Screen().Contains("VisitorEntry/visitorName: Dora"), "the visitor listed");
            Assert.Contains("text UiController/_content/window/titleText: Visitors of Beer Garden", _game.Screen());
            _game.Home();

            // Collecting takings names the decoration by position, not by ID: 500 + 50 = 550.
            Assert.Equal("1", (string)Sends("transferDecorationWares",
                "send GameController/town ProcessTouch 300,300 decoration1/waresIcon")["decorationPosition"]);
            _game.Until(() => _game.Screen().Contains("topLeft/money: 550"), "the takings collected");
        }

        // TOWN-7
        [Fact]
        public void AVisitorsTownIsVisitedAndAWareBoughtAtItsDecoration()
        {
            _game.Home();
            // Owning decoration 1 makes it tappable, so its visitor list can be opened.
            Models(@"{""user"":{""townDecorationInventory"":{""1"":true}}}");
            _game.Do("send GameController/town ProcessTouch 300,300 town/decoration1");
            _game.Until(() => _game.Screen().Contains("VisitorEntry/visitorName: Dora"), "the visitor listed");

            // Visiting a listed visitor loads that user's town, whose owner name then appears in
            // the exit bar.
            _game.Do("send VisitorEntry OnButtonClick");
            _game.Until(() => _game.Screen().Contains("text UiController/_headUpDisplay/exitTown/townOwner/username: Dora"), "Dora's town");
            _game.Do("send GameController/town ProcessTouch 300,300 town/decoration1/visitIcon");
            Assert.Contains("VisitDecorationWare(Clone)/headline: A round of beer", _game.Screen());
            // The purchase request names the visited town's user, the decoration and the ware.
            var sent = Sends("buyDecorationWare", "send VisitDecorationWare OnBuyButtonClicked");
            Assert.Equal("1007", (string)sent["userID"]);
            Assert.Equal("1", (string)sent["decorationID"]);
            Assert.Equal("beer", (string)sent["wareType"]);
            // After a purchase the ware shows a cooldown instead of its buy button.
            _game.Until(() => _game.Screen().Contains("VisitDecorationWare(Clone)/countdownContainer/countdownText: Again in "), "the ware's cooldown");
            Assert.DoesNotContain("btnBuy", _game.Screen());

            _game.Home();
            // Returns from the visited town; being home is recognised by the owner bar being gone
            // and the money being shown.
            _game.Do("send GameController OnLastViewInstantClick");
            _game.Until(() => !_game.Screen().Contains("exitTown/townOwner") && _game.Screen().Contains("topLeft/money"), "home again");
            _game.Home();
        }

        // UNIT-1
        [Fact]
        public void RecruitingUnitsStartsTheirJobAndCoinsFinishIt()
        {
            _game.Home();
            // The saved battle units are written back at the end, after the trooper count has been
            // raised.
            var units = _game.Server.GetModel("town")["battleUnits"];
            // Five battle units can be recruited and no job is running, so the recruit job gets
            // nextID 1.
            Models(@"{""user"":{""coin"":50},""town"":{""next"":{},""recruitableUnits"":{""battle"":5,""defense"":0},""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");
            const string page = "UiController/_content/window/content/RecruitUnitsPage(Clone)/";

            _game.Do("send middleLeft OnUnitsClick");
            // The input opens at the most that can be recruited.
            Assert.Contains("input " + page + "inputNum: 5", _game.Screen());
            _game.Do("type RecruitUnitsPage/inputNum 1");
            _game.Do("send RecruitUnitsPage OnInputValueChanged");
            // One unit costs 100 money, and recruiting it leaves 400.
            Assert.Contains("text " + page + "money/_textCosts: 100", _game.Screen());
            var sent = Sends("recruitUnits", "send RecruitUnitsPage OnRecruitUnitsClick");
            Assert.Equal("battle", (string)sent["class"]);
            Assert.Equal("1", (string)sent["num"]);
            _game.Until(() => _game.Screen().Contains(page + "recruitCountdown/countdown: +1 ("), "the recruiting countdown");
            Assert.Contains("topLeft/money: 400", _game.Screen());

            // The countdown button asks for coins to finish the job: 50 coins become 49.
            _game.Do("click recruitCountdown/button");
            _game.Do("frames 10");
            Assert.Equal("1", (string)Sends("finishNext", "click App/dialog/btn1")["nextID"]);
            _game.Until(() => !_game.Screen().Contains("recruitCountdown/countdown"), "the recruiting finished");
            // The trooper count in the client model grows by the one unit recruited.
            Assert.Equal((int)units["trooper"] + 1, drataVio.models.Models.town.battleUnits["trooper"]);
            Assert.Contains("topLeft/coins: 49", _game.Screen());
            _game.Home();
            Models(@"{""town"":{""battleUnits"":" + units + "}}");
        }

        // UNIT-2
        [Fact]
        public void InstantRecruitFillsTheUnitsUpForCoins()
        {
            _game.Home();
            var units = _game.Server.GetModel("town")["battleUnits"];
            // Four free places make the instant-recruit button offer +4.
            Models(@"{""user"":{""coin"":50},""town"":{""next"":{},""recruitableUnits"":{""battle"":4,""defense"":0},
                ""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0}}}");
            Assert.Contains("text GameController/instantRecruit/_amount: +4", _game.Screen());

            _game.Do("click instantRecruit/_button");
            _game.Do("frames 10");
            Assert.Contains("text App/dialog/title: Finish now", _game.Screen());
            // Instant recruit buys and finishes all four places in one request.
            var sent = Sends("buyAndFinishUnits", "click App/dialog/btn1");
            Assert.Equal("battle", (string)sent["class"]);
            Assert.Equal("4", (string)sent["num"]);
            // The button disappears once there is nothing left to fill.
            _game.Until(() => !_game.Screen().Contains("button GameController/instantRecruit/_button"), "the button gone with nothing to fill");
            Assert.Equal((int)units["trooper"] + 4, drataVio.models.Models.town.battleUnits["trooper"]);
            // The expected coins come from the coins the request itself carried, not from a fixed
            // price.
            Assert.Contains("topLeft/coins: " + (50 - (int)sent["coins"]), _game.Screen());
            Models(@"{""town"":{""battleUnits"":" + units + "}}");
        }

        // UNIT-3
        [Fact]
        public void TrainingPointsAreSpentOnAUnitSavedAndResetForCoins()
        {
            _game.Home();
            // Cast to JObject so the gym fields can be changed before the buildings are sent back;
            // a gym at level 1 with primaryEffect 3 gives 3 training points.
            var buildings = (JObject)_game.Server.GetModel("town")["buildings"];
            buildings["gym"]["level"] = 1;
            buildings["gym"]["primaryEffect"] = 3;
            // Zeroes every stat of each of the six unit types, so all points start free.
            var zero = @"{""power"":0,""health"":0,""medEvac"":0}";
            Models(@"{""user"":{""coin"":50},""town"":{""buildings"":" + buildings + @",""wares"":{""money"":500,""cig"":0,""car"":0,""tech"":0,""arms"":0},
                ""training"":{""trooper"":" + zero + @",""engineer"":" + zero + @",""support"":" + zero + @",""assault"":" + zero +
                @",""recon"":" + zero + @",""specops"":" + zero + "}}}");
            const string page = "Training(Clone)/";

            _game.Do("send middleLeft OnTrainingClick");
            var screen = _game.Screen();
            Assert.Contains(page + "unitName: Trooper", screen);
            Assert.Contains(page + "pointsFree: 3 points free", screen);

            // Two points on power leave 3 - 2 = 1 free, with 10 as the cap shown.
            _game.Do("send Training OnAddClick power");
            _game.Do("send Training OnAddClick power");
            screen = _game.Screen();
            Assert.Contains(page + "powerValue: 2 | 10", screen);
            Assert.Contains(page + "pointsFree: 1 points free", screen);
            // The params field carries the training as a JSON string, so it is parsed again.
            var sent = JObject.Parse((string)Sends("setTraining", "send Training OnSaveClick")["params"]);
            Assert.Equal(2, (int)sent["trooper"]["power"]);

            // a reset costs 4 hours of production (800), more money than the town holds: coins pay for it
            _game.Until(() => !_game.Screen().Contains(page + "resetUnitButton (disabled)"), "the training saved");
            // Removing a saved point does nothing, and power stays at 2.
            _game.Do("send Training OnRemoveClick power");   // saved points are freed only by a paid reset
            Assert.Contains(page + "powerValue: 2 | 10", _game.Screen());
            _game.Do("send Training OnResetUnitClick");
            _game.Do("frames 10");
            // The reset costs 10 coins, so 50 coins become 40 and power returns to 0.
            Assert.Contains("text App/dialog/coinsNum: 10", _game.Screen());
            Assert.Equal("trooper", (string)Sends("buyAndStartTrainingReset", "click App/dialog/btn1")["type"]);
            _game.Until(() => _game.Screen().Contains(page + "powerValue: 0 | 10"), "the training reset");
            Assert.Contains("topLeft/coins: 40", _game.Screen());
            _game.Home();
        }

        // runs the device command and frames until the server got the action; returns its fields
        private JObject Sends(string action, string command) => _game.Sends(action, command);

        // the server's models changed as given, brought to the game by the answer to its own refresh
        private void Models(string changes) => _game.Refresh(changes);
    }
}
