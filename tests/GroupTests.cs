/*
 * exercises the group features: founding, search, applying, the boss's member and group
 * management, group war registration, the war list and a running war on the map. Preconditions are
 * made on the server and passed to the game: Church sets the church level, and Server.Change
 * followed by Sync changes group or map data, each arriving through the answer to the game's own
 * refresh. Group membership carries over between tests through the shared Game, so InGroup and
 * NoGroup bring it to the state a test needs and return at once where it already holds.
 */
using System.Linq;
using drataVio.models;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    [Collection("game")]
    public sealed class GroupTests
    {
        /// <summary>
        /// the hub's object path, matched after "window " to tell whether the hub is the open
        /// window.
        /// </summary>
        private const string Hub = "Fullscreen/GroupPageController(Clone)";
        private readonly Game _game;

        public GroupTests(Game game)
        {
            _game = game;
        }

        [Fact]
        public void FoundingAGroupNeedsAChurchAndSendsNameTagTextAndLogo()
        {
            _game.Home();
            // founding needs a player without a group, and a church at level 0 so that the refusal
            // can be seen first.
            NoGroup();
            Church(0);
            OpenHub();
            // the createGroup count before the click, so the check after submitting can require
            // exactly one more request.
            int before = _game.Requests.Count(r => r.action == "createGroup");
            _game.Do("click GroupPageController/createButton");
            // without a church the create button only shows a feedback message, and no create page
            // opens.
            SeeFeedback("Build a church to found a group.");
            Assert.DoesNotContain("GroupCreatePage", _game.Screen());

            // the church is raised for the rest of the test and set back to 0 in finally, so later
            // tests start without one.
            Church(1);
            try
            {
                _game.Do("click GroupPageController/createButton");
                _game.Do("frames 5");
                _game.Do("type GroupCreatePage/editForm/nameInput Tester Gang");
                _game.Do("type GroupCreatePage/editForm/tagInput TG");
                _game.Do("type GroupCreatePage/editForm/profileTextInput We ride at night.");
                var sent = After("createGroup", () => _game.Do("send GroupCreatePage OnSubmitClick"));
                Assert.Equal(before + 1, _game.Requests.Count(r => r.action == "createGroup"));
                Assert.Equal(("Tester Gang", "TG", "We ride at night."), ((string)sent["name"], (string)sent["tag"], (string)sent["profileText"]));
                // the logo goes out as three numbers joined by dots, such as 1.2.3.
                Assert.Matches(@"^\d+\.\d+\.\d+$", (string)sent["image"]);
                _game.Until(() => _game.Screen().Contains("window " + Hub) && _game.Screen().Contains("/MyGroupPage/"), "my group page");
                // 42 is the group ID the server answers with; the war list test asks for the same
                // ID.
                Assert.Equal(42, Models.group.groupID);
                Assert.Contains("[TG] Tester Gang", _game.Screen());
                Assert.Contains("We ride at night.", _game.Screen());
            }
            finally
            {
                Church(0);
            }
        }

        [Fact]
        public void SearchingGroupsByNameListsWhatTheServerFound()
        {
            _game.Home();
            OpenHub();
            // a player in a group gets the hub on the own group's page and needs the search
            // button; a player without one types into the search page at once.
            if (Models.user.hasGroup) _game.Do("click GroupPageController/searchButton");
            _game.Do("frames 10");
            // the spaces around Wolves are typed on purpose: the request below carries the name
            // trimmed, with offset 0 for the first page.
            _game.Do("type GroupSearchPage/searchInput  Wolves ");
            _game.Do("send GroupSearchPage OnSearchInputValueChanged");
            var sent = After("searchGroups", () => _game.Do("send GroupSearchPage OnStartSearchClick"));
            Assert.Equal(("Wolves", "0"), ((string)sent["name"], (string)sent["offset"]));
            _game.Until(() => _game.Screen().Contains("groupText: [IW] Iron Wolves"), "the found groups");
            // the score shows with a thousands separator, 1200 as 1,200.
            Assert.Contains("groupScore: 1,200", _game.Screen());

            // a name longer than a group name can be is not searched for
            _game.Do("type GroupSearchPage/searchInput " + new string('x', 32));
            _game.Do("send GroupSearchPage OnSearchInputValueChanged");
            Assert.Contains("GroupSearchPage/searchButton (disabled)", _game.Screen());
            _game.Do("send GroupSearchPage OnStartSearchClick");
            _game.Do("frames 10");
            // the last searchGroups request still names Wolves, so pressing search with the long
            // name sent nothing.
            Assert.Equal("Wolves", (string)_game.Sent("searchGroups")["name"]);
            // the input is emptied again, so the next search starts from a blank field.
            _game.Do("type GroupSearchPage/searchInput ");
            _game.Do("send GroupSearchPage OnSearchInputValueChanged");
        }

        [Fact]
        public void ViewingAnotherGroupLetsThePlayerApplyAndCancel()
        {
            _game.Home();
            NoGroup();
            OpenHub();
            _game.Until(() => _game.Screen().Contains("groupText: [IW] Iron Wolves"), "the group list");
            // the second logo in the list opens group 8 through a getGroup request.
            Assert.Equal("8", (string)After("getGroup", () => _game.Do("click GroupListEntry/logo#2"))["groupID"]);
            _game.Until(() => _game.Screen().Contains("window Fullscreen/GroupViewPageController(Clone)"), "the group's page");
            var screen = _game.Screen();
            Assert.Contains("[IW] Iron Wolves", screen);
            Assert.Contains("We take new members.", screen);
            Assert.Contains("memberName: Fang", screen);

            // without a church the player cannot apply
            Church(0);
            _game.Do("send GroupViewPageController/applicationHandler OnStartApplicationClick");
            _game.Until(() => _game.Screen().Contains("Build a church to join a group."), "the no-church dialog");
            // without a church, applying opens a dialog saying a church is needed, and its first
            // button closes it.
            Answer(1);
            _game.Do("frames 30");

            Church(1);
            try
            {
                _game.Do("send GroupViewPageController/applicationHandler OnStartApplicationClick");
                // the message is typed with spaces around it and goes out trimmed, as the assert
                // below checks.
                _game.Do("type GroupViewPageController/applicationHandler/applicationText  Let me ride with you. ");
                var applied = After("addApplication", () => _game.Do("send GroupViewPageController/applicationHandler OnSubmitApplicationClick"));
                Assert.Equal(("8", "Let me ride with you."), ((string)applied["groupID"], (string)applied["message"]));
                // after applying, the handler swaps its apply button for a cancel button, and
                // cancelling swaps it back.
                _game.Until(() => _game.Screen().Contains("applicationHandler/applicationCancel"), "the cancel button");

                Assert.Equal("8", (string)After("cancelApplication", () => _game.Do("send GroupViewPageController/applicationHandler OnCancelApplicationClick"))["groupID"]);
                _game.Until(() => _game.Screen().Contains("applicationHandler/applicationStart"), "the apply button");
            }
            finally
            {
                Church(0);
            }
        }

        [Fact]
        public void MyGroupShowsItsMembersTakesOrRejectsApplicantsAndSetsTheSearchingFlag()
        {
            _game.Home();
            InGroup();   // founded with two members, and two players applied
            OpenHub();
            Assert.Contains("/MyGroupPage/profileInfo/groupName: [TG] Tester Gang", _game.Screen());

            _game.Do("send MyGroupPage OnSetSearchingClick");
            // the click opens a confirmation; its first button sends modifyGroup with field
            // searching and value 1.
            var sent = After("modifyGroup", () => Answer(1));
            Assert.Equal(("searching", "1"), ((string)sent["field"], (string)sent["value"]));
            _game.Until(() => Models.group.searching && _game.Screen().Contains("memberName: Stranger"), "the flag and the applicants");
            Assert.Contains("memberName: Rookie", _game.Screen());
            Assert.Contains("memberName: Tester", _game.Screen());
            Assert.Contains("memberName: Alice", _game.Screen());

            // rows: the boss, the members by rank, then the applicants by name
            _game.Do("click MyGroupPage/membersInfo/membersContainer/GroupMember/memberAction#4");
            Assert.Contains("Let me in", _game.Screen());
            Assert.Equal("3001", (string)After("addMember", () => Answer(1))["userID"]);
            _game.Do("frames 30");
            // row 5 holds the other applicant, and the second dialog button rejects the
            // application of user 3002.
            _game.Do("click MyGroupPage/membersInfo/membersContainer/GroupMember/memberAction#5");
            Assert.Contains("Me too", _game.Screen());
            Assert.Equal("3002", (string)After("rejectApplication", () => Answer(2))["userID"]);
            _game.Do("frames 30");
        }

        [Fact]
        public void AMemberCanBeRankedOrDismissedAndThePlayerCanLeave()
        {
            _game.Home();
            InGroup();
            // the server's group gets two members, the player at rank 1 and Fang at rank 3 with 2
            // group wars, and no applicants; Sync brings that to the game.
            _game.Server.Change(JObject.Parse(@"{""group"": {""numMembers"": 2, ""applicants"": [], ""members"": {
                ""1001"": {""userID"": 1001, ""name"": ""Tester"", ""image"": ""1.1.4.0.5.0.0.0.0.0.1"", ""rank"": 1, ""groupRank"": 1, ""online"": true, ""dtJoin"": ""2026-01-01T00:00:00Z"", ""stats"": {}},
                ""2002"": {""userID"": 2002, ""name"": ""Fang"", ""image"": ""1.1.4.0.5.0.0.0.0.0.1"", ""rank"": 3, ""groupRank"": 3, ""online"": false, ""dtJoin"": ""2026-02-01T00:00:00Z"", ""stats"": {""numWars"": 2}}}}}"));
            Sync();
            OpenHub();
            // row 2 is Fang's, the first row after the boss.
            _game.Do("click MyGroupPage/membersInfo/membersContainer/GroupMember/memberAction#2");
            _game.Until(() => _game.Screen().Contains("window Fullscreen/GroupMemberPageController(Clone)"), "the member's page");
            Assert.Contains("GroupMemberPageController(Clone)/memberName: Fang", _game.Screen());
            Assert.Contains("GroupMemberPageController(Clone)/gwTotal: 2", _game.Screen());

            // the rank 2 toggle is clicked and its select handler sent, then saving sends
            // changeMemberRank.
            _game.Do("click GroupMemberPageController/rank2/toggle");
            _game.Do("send GroupMemberPageController OnToggleSelect");
            _game.Do("click GroupMemberPageController/saveButton");
            var ranked = After("changeMemberRank", () => _game.Do("send GroupMemberPageController OnSaveRankClick"));
            Assert.Equal(("2002", "2"), ((string)ranked["userID"], (string)ranked["newRank"]));

            // deleting asks first; the first dialog button sends removeMember for 2002 and the
            // game returns to the hub.
            _game.Do("send GroupMemberPageController OnDeleteMemberClick");
            Assert.Equal("2002", (string)After("removeMember", () => Answer(1))["userID"]);
            _game.Until(() => _game.Screen().Contains("window " + Hub), "back to my group");

            // the player leaves: the group is gone
            _game.Do("click MyGroupPage/membersInfo/membersContainer/GroupMember/memberAction#1");
            _game.Until(() => _game.Screen().Contains("GroupMemberPageController(Clone)/memberName: Tester"), "the player's own page");
            _game.Do("send GroupMemberPageController OnDeleteMemberClick");
            After("leaveGroup", () => Answer(1));
            _game.Until(() => !Models.user.hasGroup, "no group");
        }

        [Fact]
        public void TheBossEditsTheGroupAndDeletesIt()
        {
            _game.Home();
            InGroup();
            OpenHub();
            _game.Do("click GroupPageController/editButton");
            _game.Do("frames 5");
            _game.Do("type GroupEditPage/motdInputField Meet at dawn");
            // the motd goes out as a modifyGroup with field motd and reaches the model once the
            // answer is in.
            var sent = After("modifyGroup", () => _game.Do("click GroupEditPage/motdSubmitButton"));
            Assert.Equal(("motd", "Meet at dawn"), ((string)sent["field"], (string)sent["value"]));
            _game.Until(() => Models.group.motd == "Meet at dawn", "the new motd");

            // a tag of one letter cannot be sent
            _game.Do("type GroupEditPage/tagInputField X");
            // the change handler is sent with the value, and with a single letter the page offers
            // no tag submit button.
            _game.Do("send GroupEditPage OnTagValueChanged X");
            Assert.DoesNotContain("GroupEditPage/tagSubmitButton", _game.Screen());

            _game.Do("send GroupEditPage OnDeleteGroupClick");
            // after the first dialog button, deleteGroup is sent, and the game both drops the
            // group and closes the hub.
            After("deleteGroup", () => Answer(1));
            _game.Until(() => !Models.user.hasGroup && !_game.Screen().Contains("window " + Hub), "the group deleted and the hub closed");
        }

        [Fact]
        public void TheBossRegistersTheGroupForTheNextWarFromTheMapAndUnregisters()
        {
            _game.Home();
            InGroup();
            // one member, no war and no registration, so the registration page opens without a
            // register button.
            _game.Server.Change(JObject.Parse(@"{""group"": {""numMembers"": 1, ""groupWar"": null, ""groupWarRegistration"": null}}"));
            Sync();
            View(map: false);   // from the town, so the map opens on its overview
            View(map: true);
            try
            {
                TapGroupWarRegion(() => _game.Screen().Contains("GroupWarRegistrationPage(Clone)"));
                // fewer than 3 members cannot register
                Assert.DoesNotContain("GroupWarRegistrationPage(Clone)/registerButton", _game.Screen());

                // raising the member count to 3 on the server brings the register button.
                _game.Server.Change(JObject.Parse(@"{""group"": {""numMembers"": 3}}"));
                Sync();
                var screen = _game.Screen();
                Assert.Contains("GroupWarRegistrationPage(Clone)/registerButton", _game.Screen());
                // registering starts the war: the page closes and the HUD shows the opponent
                After("registerForGroupWar", () => _game.Do("send GroupWarRegistrationPage OnRegisterClick"));
                _game.Until(() => Models.group.groupWar != null && !_game.Screen().Contains("GroupWarRegistrationPage(Clone)"), "the war");
                // the HUD standings name the opponent group.
                Assert.Contains("groupWarStandings/opponentName: Iron Wolves", _game.Screen());

                // that war over, the page shows who registered the group
                _game.Server.Change(JObject.Parse(@"{""group"": {""groupWar"": null}, ""map"": {""activeBattles"": {}}}"));
                Sync();
                // the map can still show the ended war's sectors, so the helper taps beside them
                // first until the unregister button appears.
                TapGroupWarRegion(() => _game.Screen().Contains("GroupWarRegistrationPage(Clone)/unregisterButton"));
                Assert.Contains("<b>Tester</b></color> registered the group", _game.Screen());

                After("unregisterFromGroupWar", () => _game.Do("send GroupWarRegistrationPage OnUnregisterClick"));
                // withdrawing clears the registration on the model, and the page shows the
                // register button again.
                _game.Until(() => Models.group.groupWarRegistration == null && _game.Screen().Contains("GroupWarRegistrationPage(Clone)/registerButton"), "the registration withdrawn");
            }
            finally
            {
                // the game goes back to the town view even where an assert failed, so later tests
                // do not start on the map.
                _game.Home();
                View(map: false);
            }
        }

        [Fact]
        public void TheGroupsWarsAreListedWithTheirOverviewAndMemberDetails()
        {
            _game.Home();
            InGroup();
            OpenHub();
            // getGroupWars asks for the player's group, 42.
            var wars = After("getGroupWars", () => _game.Do("click GroupPageController/groupWarsButton"));
            Assert.Equal("42", (string)wars["groupID"]);
            _game.Until(() => _game.Screen().Contains("GroupWarListEntry/opponentName: Iron Wolves"), "the war list");
            // the own group's score comes first: 120 : 80.
            Assert.Contains("GroupWarListEntry/score: 120 : 80", _game.Screen());

            var info = After("getGroupWarInfo", () => _game.Do("send GroupWarListEntry OnClick"));
            // an entry's click asks for war 5 of group 42.
            Assert.Equal(("5", "42"), ((string)info["warID"], (string)info["groupID"]));
            _game.Until(() => _game.Screen().Contains("window Fullscreen/GroupWarOverviewPageController(Clone)"), "the war's overview");
            var screen = _game.Screen();
            Assert.Contains("GroupWarOverviewPageController(Clone)/myScore: 120", screen);
            Assert.Contains("GroupWarOverviewPageController(Clone)/opponentName: Iron Wolves", screen);
            Assert.Contains("GroupWarOverviewPageController(Clone)/mostPoints/playerName: Tester", screen);
            Assert.Contains("GroupWarOverviewPageController(Clone)/mostKilled/playerName: Wolf", screen);

            _game.Do("send GroupWarOverviewPageController OnShowDetailsClick");
            _game.Until(() => _game.Screen().Contains("window Fullscreen/GroupWarDetailsPageController(Clone)"), "the members' details");
            Assert.Contains("myMemberStatsContainer/GroupWarInfoMemberStatsEntry(Clone)/", _game.Screen());
        }

        [Fact]
        public void AGroupWarShowsOnTheMapWhereASectorIsAttackedOrTheOwnFightWatched()
        {
            _game.Home();
            InGroup();
            // the war built by War() and its active battle are set on the server, and the HUD then
            // shows both groups' points and a countdown.
            _game.Server.Change(JObject.Parse(War()));
            Sync();
            Assert.Contains("groupWarStandings/points: 120", _game.Screen());
            Assert.Contains("groupWarStandings/opponentPoints: 80", _game.Screen());
            Assert.Matches("groupWarCountdown/countdown: .+", _game.Screen());

            View(map: false);   // from the town, so the map opens on its overview
            View(map: true);
            try
            {
                // the tap is repeated until sector 0 of the war region is active.
                TapGroupWarRegion(() => scene.GameController.instance.map.groupWarRegion.sectors[0].gameObject.activeSelf);
                for (int i = 0; i < 5 && drataVio.App.instance.feedback.gameObject.activeSelf; i++)
                    _game.Do("send App/feedback OnNextClick");   // past the group-war hints
                var sectors = UnityEngine.Object.FindObjectOfType<drataVio.map.GroupWarRegionController>().sectors;
                // Of reads the private _normalColor field of sector i by reflection, the colour
                // the sector is drawn in.
                Color Of(int i) => (Color)typeof(drataVio.map.Sector).GetField("_normalColor", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(sectors[i]);
                // sector 0 is held by an NPC and drawn free, sector 1 is the player's and under
                // attack, and sector 2 is the opponent boss's.
                Assert.Equal(drataVio.map.MapColors.freeSector, Of(0));
                Assert.Equal(drataVio.map.MapColors.battledSector, Of(1));
                Assert.Equal(drataVio.map.MapColors.conqueredByOpponent, Of(2));

                // the player's own fight is watched
                var watched = After("getBattleInfo", () => _game.Do("send GameController/map ProcessTouch groupWarRegion/sector1"));
                Assert.Equal("77", (string)watched["battleID"]);
                _game.Until(() => _game.Screen().Contains("battlePlay/ownNamePlate/username: Wolf"), "the fight");   // the opponent group's boss
                _game.Do("click battlePlay/closeButton");
                _game.Do("frames 60");
                _game.Home();

                // a sector of the opponent is attacked
                _game.Do("send GameController/map ProcessTouch groupWarRegion/sector2");
                _game.Until(() => _game.Screen().Contains("GroupWarSectorDetailsPage(Clone)/owner: Wolf"), "the sector's details");
                _game.Do("send GroupWarSectorDetailsPage OnStartBattleClick");
                _game.Until(() => _game.Screen().Contains("battleStart/opponentNamePlate/username: Wolf"), "the attack setup");
                _game.Do("frames 120");   // the camera pans to the battle field
                _game.Do("click attackerPosition2");
                _game.Do("frames 5");
                _game.Do("type BattleStartUnitPage/input 1");
                _game.Do("send BattleStartUnitPage OnInputChange");
                _game.Do("send BattleStartUnitPage OnSubmitClick");
                _game.Do("frames 5");
                var attack = JObject.Parse((string)After("startBattle", () => _game.Do("click battleStart/startButton"))["params"]);
                // sector 2 of the war has sectorID 202.
                Assert.Equal(202, (int)attack["_sectorID"]);
                _game.Until(() => _game.Screen().Contains("window Fullscreen/BattleReport"), "the battle report", 2400);
            }
            finally
            {
                _game.Home();
                // the war and its battle are cleared on the server even where an assert failed.
                _game.Server.Change(JObject.Parse(@"{""group"": {""groupWar"": null}, ""map"": {""activeBattles"": {}}}"));
                Sync();
                View(map: true);   // the map back on its overview (a tap beside the war's sectors), then the town
                // with the war gone the map may still show its sectors, and a touch on region1
                // takes it back to the overview.
                if (!scene.GameController.instance.map.groupWarRegion.region.gameObject.activeInHierarchy)
                    _game.Do("send GameController/map ProcessTouch region1/region");
                _game.Do("frames 60");
                _game.Home();
                View(map: false);
            }
        }

        // a war of 10 sectors, started 10 minutes ago: sector 0 held by the police, 1 by the player and under attack
        // (battle 77), 2 by the opponent's boss
        private static string War()
        {
            // Time gives a quoted round-trip timestamp that many minutes from now, negative for
            // the past, so Time(-10) is ten minutes ago.
            string Time(int minutes) => "\"" + System.DateTime.UtcNow.AddMinutes(minutes).ToString("o") + "\"";
            // the two groups as JSON objects tagged with $type, used for owners and for the war's
            // opponent.
            const string wolves = @"{""$type"": ""group"", ""groupID"": 8, ""name"": ""Iron Wolves"", ""tag"": ""IW"", ""image"": ""2.3.4"", ""bossName"": ""Wolf"", ""numMembers"": 2}";
            const string gang = @"{""$type"": ""group"", ""groupID"": 42, ""name"": ""Tester Gang"", ""tag"": ""TG"", ""image"": ""1.2.3"", ""bossName"": ""Tester"", ""numMembers"": 1}";
            // User builds a user JSON whose group field is one of the two group strings above.
            string User(int id, string name, string group) => @"{""$type"": ""user"", ""userID"": " + id + @", ""name"": """ + name + @""", ""image"": ""1.1.4.0.5.0.0.0.0.0.1"", ""rank"": 3, ""groupRank"": 1, ""group"": " + group + "}";
            // ten sectors with IDs 200 to 209; index 1 is owned by the player, index 2 by Wolf,
            // every other by an NPC, each holding 4 trooper2 on position 0.
            var sectors = Enumerable.Range(0, 10).Select(i => @"{""sectorID"": " + (200 + i) + @", ""owner"": " +
                (i == 1 ? User(1001, "Tester", gang) : i == 2 ? User(2011, "Wolf", wolves) : @"{""$type"": ""npc"", ""faction"": ""lobos""}") +
                @", ""skin"": ""default"", ""points"": 5, ""units"": {""trooper2"": 4}, ""positions"": {""trooper2"": 0}, ""dtBattleEnd"": " + (i == 1 ? Time(5) : "null") +
                @", ""dtConquer"": " + Time(-10) + "}");
            // the war, ID 6, stands at 120 to 80, and the map's one active battle is 77 on sector
            // 201, ending with sector 1's battle 5 minutes ahead.
            return @"{""group"": {""groupWar"": {""warID"": 6, ""dtStart"": " + Time(-10) + @", ""opponent"": " + wolves +
                @", ""points"": 120, ""opponentPoints"": 80, ""sectors"": [" + string.Join(",", sectors) + @"]}},
                ""map"": {""activeBattles"": {""201"": {""sectorID"": 201, ""battleID"": 77, ""dtEnd"": " + Time(5) + "}}}}";
        }

        // runs what the player does and waits until the server got that action; returns its fields
        private JObject After(string action, System.Action act) => _game.After(action, act);

        // the player answers the dialog with its first or second button; it fades out
        private void Answer(int button)
        {
            _game.Do("click App/dialog/btn" + button);
            // the dialog fades instead of vanishing, so the wait runs until its object is inactive
            // before the next click.
            _game.Until(() => !drataVio.App.instance.dialog.gameObject.activeSelf, "the dialog closed");
        }

        // the map or the town, as the HUD's map button switches between them
        private void View(bool map)
        {
            // nothing is done where the view already matches.
            if (scene.GameController.instance.map.IsActive() == map) return;
            _game.Do("send bottomRight OnToggleMapClick");
            _game.Until(() => scene.GameController.instance.map.IsActive() == map, map ? "the map" : "the town");
            _game.Do("frames 30");
        }

        // taps the map's group-war region until it shows what it opens; where the map still shows the sectors of a war
        // that ended, a tap beside them first takes it back to its overview
        private void TapGroupWarRegion(System.Func<bool> opened)
        {
            // up to three taps, 60 frames each, stopping once the opened check holds.
            for (int i = 0; i < 3 && !opened(); i++)
            {
                // an active group-war region means the map is on its overview, so the region
                // itself is tapped; otherwise region1, beside the sectors, is tapped.
                var region = scene.GameController.instance.map.groupWarRegion.region.gameObject.activeInHierarchy;
                _game.Do("send GameController/map ProcessTouch " + (region ? "groupWarRegion/region" : "region1/region"));
                _game.Do("frames 60");
            }
            // the screen dump serves as the failure message.
            Assert.True(opened(), _game.Screen());
        }

        // the hub, as the HUD's group button opens it
        private void OpenHub()
        {
            _game.Do("send middleLeft OnGroupClick");
            _game.Do("frames 10");
        }

        // waits for the feedback message, taking the player past the feedback queued before it, then closes it
        private void SeeFeedback(string message)
        {
            // up to 10 rounds of 5 frames, clicking away other feedback that stands in front of
            // the message.
            for (int i = 0; i < 10 && !_game.Screen().Contains(message); i++)
            {
                _game.Do("frames 5");
                if (!_game.Screen().Contains(message) && drataVio.App.instance.feedback.gameObject.activeSelf)
                    _game.Do("send App/feedback OnNextClick");
            }
            // the message must be in the feedback container, which is then closed.
            Assert.Contains("text App/feedback/showContainer/", _game.Screen());
            Assert.Contains(message, _game.Screen());
            _game.Do("send App/feedback OnNextClick");
        }

        // the player's church at that level on the server, and the game told of it (the server's answer to the
        // game's own refresh brings the models it changed)
        private void Church(int level)
        {
            // nothing changes where the game's model already has that level.
            if (Models.town.buildings["church"].level == level) return;
            // the whole buildings object is read from the server's town model, the church level
            // set in it, and the object sent back as the town's buildings.
            var buildings = (JObject)_game.Server.GetModel("town")["buildings"];
            buildings["church"]["level"] = level;
            _game.Server.Change(new JObject { ["town"] = new JObject { ["buildings"] = buildings } });
            Sync();
            // the church change can bring a hint, so up to five feedback screens are clicked away.
            for (int i = 0; i < 5 && drataVio.App.instance.feedback.gameObject.activeSelf; i++)
                _game.Do("send App/feedback OnNextClick");   // past the church hint
        }

        // the models the server changed, brought by its answer to the game's own refresh
        private void Sync() => _game.Refresh();

        // the player in a group of its own (founded as in the test above) or in none (deleted as in the test below)
        private void InGroup()
        {
            if (Models.user.hasGroup) return;
            // the church is raised only for founding and set back to 0 afterwards; the group is
            // made without profile text.
            Church(1);
            OpenHub();
            _game.Do("click GroupPageController/createButton");
            _game.Do("type GroupCreatePage/editForm/nameInput Tester Gang");
            _game.Do("type GroupCreatePage/editForm/tagInput TG");
            _game.Do("send GroupCreatePage OnSubmitClick");
            _game.Until(() => Models.user.hasGroup, "a group");
            Church(0);
            _game.Home();
        }

        private void NoGroup()
        {
            if (!Models.user.hasGroup) return;
            OpenHub();
            // deletion goes through the edit page and the first dialog button, and the game then
            // returns to the town.
            _game.Do("click GroupPageController/editButton");
            _game.Do("send GroupEditPage OnDeleteGroupClick");
            Answer(1);
            _game.Until(() => !Models.user.hasGroup, "no group");
            _game.Home();
        }
    }
}
