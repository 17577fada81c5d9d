/*
 * These tests drive the running game with text commands through the shared Game fixture and check
 * two things: the text dump from _game.Screen(), and the requests the test server recorded in
 * _game.Requests. Each test starts with _game.Home() and opens a page from the HUD, the main menu
 * or the rankings. It then clicks and types, and uses Sends to wait until one action has reached
 * the server and to read that request's fields. Baselines are taken before a command, and only
 * requests recorded after that point are inspected, so earlier traffic from the same session
 * cannot satisfy a check. Every read of _game.Requests takes a lock on the list. Tests that change
 * the stored user, such as the name, the avatar or the chat setting, put it back before they end,
 * because the next test runs on the same game.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // Friends, profiles, rankings, mail and chat, reached from the main menu, the HUD and the logos.
    [Collection("game")]
    public sealed class SocialTests
    {
        /// <summary>
        /// xUnit gives every class in the "game" collection the same Game instance, so anything one
        /// test leaves on screen or on the server is still there in the next test.
        /// </summary>
        private readonly Game _game;

        public SocialTests(Game game)
        {
            _game = game;
        }

        // opens the main menu from the HUD and picks an entry
        private void Menu(string method)
        {
            // OpenMenu waits a few frames first, because MenuPage has to exist before a message
            // can be sent to it by name.
            OpenMenu();
            _game.Do("send MenuPage " + method);
        }

        private void OpenMenu()
        {
            // The menu is opened from the HUD's bottom-right controller, and the five frames let
            // its window build before the next command looks for it.
            _game.Do("send bottomRight OnShowMainMenuClick");
            _game.Do("frames 5");
        }

        /// <summary>
        /// Frames until the screen dump contains the text. The label passed to Until defaults to
        /// the text itself, so a failure names what never appeared.
        /// </summary>
        private void Shows(string text, string what = null) => _game.Until(() => _game.Screen().Contains(text), what ?? text);

        /// <summary>
        /// Captures what the game writes to standard output while the action runs, which is where
        /// OpenURL calls show up. The finally block restores the old writer even when the action
        /// throws, so later output does not go into this StringWriter.
        /// </summary>
        private string Printed(Action action)
        {
            var old = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(old); }
            return output.ToString();
        }

        [Fact]
        public void FriendListShowsFriendsAndInvitesByMail()
        {
            _game.Home();
            OpenMenu();
            // Opening the friend list from the menu sends getFriendList. The rows checked below
            // are built from that answer.
            Sends("getFriendList", "send MenuPage OnShowFriendlistClick");
            Shows("item0/textName: Alice");
            Assert.Contains("item1/textName: Bob", _game.Screen());
            Host.Device.Find("FriendlistRowEntity/item1/pendingLayer");   // Bob's request is pending (shown), Alice confirmed
            Host.Device.Find("FriendlistRowEntity/item0/confirmedLayer");

            // The mail invite sends no server request. It only prints an OpenURL line with a
            // mailto link, which Printed captures.
            var printed = Printed(() => _game.Do("send FriendlistPageController OnMailInviteClick"));
            Assert.Contains("OpenURL mailto:?subject=", printed);
            Assert.Contains("Tester invites you to play: http://127.0.0.1/gamePage", printed);
            // the Facebook tab and invite stay hidden: Start() turns them off
            Assert.DoesNotContain("navFacebook", _game.Screen());
            Assert.DoesNotContain("inviteFacebook", _game.Screen());
        }

        [Fact]
        public void FindAPlayerBefriendUnfriendAndMessageThem()
        {
            _game.Home();
            Menu("OnShowFriendlistClick");
            // After each text is typed, its value-changed message is sent explicitly. The next
            // test shows that this handler is where the search button is enabled or disabled.
            _game.Do("type FriendlistPageController/searchInput Car");
            _game.Do("send FriendlistPageController OnSearchInputValueChanged");
            // The search request carries the typed text in its "name" field.
            Assert.Equal("Car", (string)Sends("searchUsers", "send FriendlistPageController OnStartSearchClick")["name"]);
            Shows("PlayerSearchResultEntry/userName: Carol");

            // The found player has ID 1004. That ID goes out as userID and is reused in the remove
            // and message checks below.
            Assert.Equal("1004", (string)Sends("addFriend", "send PlayerSearchResultEntry OnAddFriendClick")["userID"]);
            Shows("FriendlistRowEntity/item2/textName: Carol", "Carol pending in the friend list");
            // Once the request has gone out, the same result entry offers a remove button instead
            // of the add button.
            Assert.Contains("PlayerSearchResultEntry/removeFriend", _game.Screen());

            Assert.Equal("1004", (string)Sends("removeFriend", "send PlayerSearchResultEntry OnRemoveFriendClick")["userID"]);
            // Removing the pending request takes the player's row out of the friend list again.
            _game.Until(() => !_game.Screen().Contains("textName: Carol"), "Carol off the friend list");

            _game.Do("send PlayerSearchResultEntry OnSendMessageClick");
            _game.Do("type SendIngameMessageForm/message Hello Carol");
            var sent = Sends("sendMessage", "send SendIngameMessageForm OnSubmitMessageClick");
            Assert.Equal("Hello Carol", (string)sent["message"]);
            // Recipients are sent as a JSON array inside a string field, so one recipient looks
            // like "[1004]".
            Assert.Equal("[1004]", (string)sent["recipients"]);
            // The form closes after sending, which shows the submit handler finished.
            _game.Until(() => !_game.Screen().Contains("SendIngameMessageForm"), "the message form closed");
        }

        [Fact]
        public void SearchTooShortAndEmptyMessageAreNotSent()
        {
            _game.Home();
            Menu("OnShowFriendlistClick");
            _game.Do("frames 30");
            // With two characters the search button is disabled, while three characters, as used
            // below, are enough to search.
            _game.Do("type FriendlistPageController/searchInput Ca");
            _game.Do("send FriendlistPageController OnSearchInputValueChanged");
            Assert.Contains("searchButton (disabled)", _game.Screen());
            var searches = Count("searchUsers");
            // The click is sent anyway, and 30 frames pass before the count is compared, so a
            // request that is only slightly delayed would still be caught.
            _game.Do("send FriendlistPageController OnStartSearchClick");
            _game.Do("frames 30");
            Assert.Equal(searches, Count("searchUsers"));

            _game.Do("type FriendlistPageController/searchInput Car");
            _game.Do("send FriendlistPageController OnSearchInputValueChanged");
            Sends("searchUsers", "send FriendlistPageController OnStartSearchClick");
            Shows("PlayerSearchResultEntry/userName: Carol");
            var messages = Count("sendMessage");
            _game.Do("send PlayerSearchResultEntry OnSendMessageClick");
            // The message typed here is blank.
            _game.Do("type SendIngameMessageForm/message  ");
            _game.Do("send SendIngameMessageForm OnSubmitMessageClick");
            // The form still closes on submit, but the sendMessage count must stay where it was.
            _game.Until(() => !_game.Screen().Contains("SendIngameMessageForm"), "the message form closed");
            _game.Do("frames 30");
            Assert.Equal(messages, Count("sendMessage"));
        }

        [Fact]
        public void MyProfileShowsTheUserAndRenames()
        {
            _game.Home();
            Menu("OnShowProfileClick");
            Shows("profileUser/usernameText: Tester");
            // Rank 1 is the rank the fixture's user is expected to have at this point.
            Assert.Contains("profileUser/rankname: Rank 1", _game.Screen());

            Rename("Tester Two");
            Shows("profileUser/usernameText: Tester Two", "the new name shown");
            // The old name is restored, because other tests check the user's name.
            Rename("Tester");
            // This waits on the server's stored model rather than the screen, so the restore is
            // known to have reached the server before the next test.
            _game.Until(() => (string)_game.Server.GetModel("user")["name"] == "Tester", "the old name back");
        }

        [Fact]
        public void ANameTooShortIsRefusedWithAnError()
        {
            _game.Home();
            Menu("OnShowProfileClick");
            Shows("profileUser/usernameText: Tester");
            int before;
            // The count is taken before the attempt. The session's start-up already sent a
            // modifyUser for the name, so only later requests may be checked.
            lock (_game.Requests) before = _game.Requests.Count;
            _game.Do("send MyProfilePageController OnEditNameClick");
            _game.Do("type MyProfilePageController/usernameInput Te");
            _game.Do("send MyProfilePageController OnSaveNameClick");
            // A two-character name is refused on the client, with a dialog, before any request is
            // made.
            Shows("dialog/message: The name is too short.");
            _game.Do("click dialog/btn1");
            _game.Until(() => !_game.Screen().Contains("dialog/message"), "the dialog closed");
            // Only requests recorded after the baseline are searched. None of them may be a
            // modifyUser for the name field.
            lock (_game.Requests) Assert.DoesNotContain(_game.Requests.Skip(before), r => r.action == "modifyUser" && (string)r.fields["field"] == "name");
            Assert.Equal("Tester", (string)_game.Server.GetModel("user")["name"]);
        }

        /// <summary>
        /// Opens name editing, types the new name, and saves. ModifiesUser then frames until the
        /// server has received exactly this name as the value.
        /// </summary>
        private void Rename(string name)
        {
            _game.Do("send MyProfilePageController OnEditNameClick");
            _game.Do("type MyProfilePageController/usernameInput " + name);
            ModifiesUser("name", name, "send MyProfilePageController OnSaveNameClick");
        }

        [Fact]
        public void AnotherPlayersProfileBefriendMailVisitGroupAndBike()
        {
            _game.Home();
            Menu("OnShowRankingsClick");
            // The rankings open on a list whose first entry is the player with ID 1004. Clicking
            // that entry's logo loads their profile with getUser.
            Shows("RankingEntry/profile/top: Carol");
            Assert.Equal("1004", (string)Sends("getUser", "click RankingEntry/logo")["userID"]);
            Shows("ProfilePageController(Clone)/profileUser/usernameText: Carol");
            Assert.Contains("profileGroup/groupName: [HR] Harbour Rats", _game.Screen());

            Assert.Equal("1004", (string)Sends("addFriend", "send ProfilePageController OnAddFriendClick")["userID"]);
            // After the friend request, the remove button's label shows it can be cancelled.
            Shows("removeFriendText: Cancel request", "Carol asked");
            Assert.Equal("1004", (string)Sends("removeFriend", "send ProfilePageController OnRemoveFriendClick")["userID"]);
            // The trailing newline matches only the removeFriend element's own line, not child
            // lines such as removeFriendText.
            _game.Until(() => !_game.Screen().Contains("ProfilePageController(Clone)/removeFriend\n"), "Carol no friend");

            _game.Do("send ProfilePageController OnSendMailClick");
            _game.Do("type ProfilePageController/sendMailInput Hi Carol");
            var mail = Sends("sendMessage", "send ProfilePageController OnSubmitMailClick");
            Assert.Equal("Hi Carol", (string)mail["message"]);
            Assert.Equal("[1004]", (string)mail["recipients"]);

            _game.Do("send ProfilePageController OnVisitTownClick");
            Shows("exitTown/townOwner/username: Carol", "Carol's town");
            // Leaving the visited town returns to the profile that was open before.
            _game.Do("send GameController OnLastViewInstantClick");
            Shows("window Fullscreen/ProfilePageController", "her profile again");

            _game.Do("send ProfilePageController OnShowBikeClick");
            Shows("window Fullscreen/ShowRoomPageController");
            // Escape closes the bike showroom and reveals the profile underneath.
            _game.Do("key Escape");
            Shows("window Fullscreen/ProfilePageController", "back from the bike");

            // SwitchToGroup requests the profile owner's group by its ID, which is 2 here.
            Assert.Equal("2", (string)Sends("getGroup", "send ProfilePageController SwitchToGroup")["groupID"]);
            Shows("GroupViewPageController(Clone)/profileInfo/groupName: [HR] Harbour Rats", "her group's page");
            Assert.Contains("memberName: Carol", _game.Screen());
        }

        [Fact]
        public void AchievementsShowStagesAndAreMarkedRead()
        {
            _game.Home();
            OpenMenu();
            // Opening the achievements page marks them read on the server.
            Sends("markAchievementsRead", "send MenuPage OnShowAchievementsClick");
            Shows("left/_textTitle: Battle winner (1)");
            var screen = _game.Screen();
            Assert.Contains("left/_textProgress: 3 / 10", screen);
            // The component is read directly because the slider's maxValue and value are not part
            // of the text dump.
            var battleWinner = UnityEngine.Object.FindObjectsOfType<prefabs.profile.AchievementEntity>().First(a => a._textTitle.text == "Battle winner (1)");
            Assert.Equal(("3 / 10", 9f, 2f), (battleWinner._textProgress.text, battleWinner._progress.maxValue, battleWinner._progress.value));   // 3 of stages 1, 10, 100: 2 of the 9 from stage 1 to 2
            Assert.Contains("right/_textTitle: Builder", screen);
            // The stage and score totals belong to the "Builder" achievement shown in the
            // right-hand slot.
            Assert.Contains("progressStagesText: Stages: 1 / 4", screen);
            Assert.Contains("progressScoreText: Score: 10 / 45", screen);
        }

        [Fact]
        public void RegionMedalsShowWhatTheMapProgressUnlocked()
        {
            _game.Home();
            Menu("OnShowProfileClick");
            Shows("profileMedals/medalTitle");
            _game.Do("send MyProfilePageController OnShowMedalsClick");
            Shows("window Fullscreen/MedalsPageController");
            // All 30 medals are found, and their CanvasGroup alpha shows which ones are unlocked:
            // a medalID below 1 must be fully opaque, and every other medal must be at 0.25.
            var medals = UnityEngine.Object.FindObjectsOfType<prefabs.profile.Medal>();
            Assert.Equal(30, medals.Length);
            Assert.All(medals, m => Assert.Equal(m.medalID < 1 ? 1f : 0.25f, m.GetComponent<UnityEngine.CanvasGroup>().alpha));
        }

        [Fact]
        public void AvatarEditorBuysAndSavesAndChangesTheGender()
        {
            _game.Home();
            // Keeps the server's original avatarItems so the end of the test can put them back.
            var avatar = _game.Server.GetModel("user")["avatarItems"];
            // Sets the coins to 50 so the purchase is affordable and the balance after it is
            // known.
            _game.Refresh(@"{""user"":{""coin"":50}}");
            Menu("OnShowProfileClick");
            Shows("window Fullscreen/MyProfilePageController");
            _game.Do("send MyProfilePageController OnEditAvatarClick");
            Shows("window Fullscreen/AvatarPageController");
            // Selecting an item shows its title and price. Here the item costs 10 coins.
            _game.Do("send AvatarItemController OnClick");
            Shows("itemTitle: skull");
            Assert.Contains("itemPrice: 10", _game.Screen());
            _game.Do("send AvatarPageController OnBuyAndSaveClick");
            // The confirmation dialog repeats the price. Its first button buys the item and sends
            // setAvatarItems.
            Shows("dialog/coinsNum: 10");
            var bought = Sends("setAvatarItems", "click dialog/btn1");
            _game.Until(() => !_game.Screen().Contains("App/dialog/title"), "the dialog closed");
            // The saved set includes the new item, and coinPrice is the amount charged.
            Assert.Equal("{\"avatarItems\":[1,4,5,7],\"coinPrice\":10}", (string)bought["params"]);
            // 50 coins minus the 10-coin price leaves 40 in the client model.
            Assert.Equal(40, drataVio.models.Models.user.coin);
            // Once nothing unpaid is left, the buy-and-save button disappears.
            _game.Until(() => !_game.Screen().Contains("AvatarPageController(Clone)/buyAndSaveButton"), "saved: nothing left to buy");

            _game.Do("send AvatarPageController OnChangeAvatarClick");
            // Switching to the other avatar and confirming sends that avatar's item set at a
            // coinPrice of 0.
            _game.Do("send avatarChange OnNextAvatarClick");
            var changed = Sends("setAvatarItems", "send avatarChange OnAvatarChangeClick");
            Assert.Equal("{\"avatarItems\":[8,9,2],\"coinPrice\":0}", (string)changed["params"]);
            _game.Home();
            // The original items are restored on the server, so later tests see the same avatar.
            _game.Refresh(@"{""user"":{""avatarItems"":" + avatar + "}}");
        }

        [Fact]
        public void BikeBuilderTapsAPartBuysAndSaves()
        {
            _game.Home();
            // Starts with 50 coins, so the 20-coin part leaves 30.
            _game.Refresh(@"{""user"":{""coin"":50}}");
            Menu("OnShowProfileClick");
            Shows("window Fullscreen/MyProfilePageController");
            _game.Do("send MyProfilePageController OnEditBikeClick");
            Shows("window Fullscreen/BikeBuilderPageController");
            // Tapping the fork in the preview selects that slot. The two frames let the part list
            // refresh before a part is picked.
            _game.Do("click previewImage/fork");
            _game.Do("frames 2");
            _game.Do("send BikeBuilderPageController OnClick");
            _game.Do("send BikeItemController OnClick");
            // The button label shows the price of the chosen part.
            Shows("buyAndSaveButton/label: Buy for 20 and save");
            _game.Do("send BikeBuilderPageController OnBuyAndSaveClick");
            Shows("dialog/coinsNum: 20");
            var sent = Sends("setBikeItems", "click dialog/btn1");
            _game.Until(() => !_game.Screen().Contains("App/dialog/title"), "the dialog closed");
            // Only the newly bought part, with ID 102, is sent, together with its price of 20.
            Assert.Equal("{\"bikeItems\":[102],\"coinPrice\":20}", (string)sent["params"]);
            Assert.Equal(30, drataVio.models.Models.user.coin);
            _game.Until(() => !_game.Screen().Contains("BikeBuilderPageController(Clone)/buyAndSaveButton"), "saved: nothing left to buy");
        }

        [Fact]
        public void LeaderboardsArePagedByTabAndOpenAProfile()
        {
            _game.Home();
            OpenMenu();
            int before;
            // Baseline for the getRanking requests that the rankings page sends.
            lock (_game.Requests) before = _game.Requests.Count;
            Sends("getRanking", "send MenuPage OnShowRankingsClick");
            Newtonsoft.Json.Linq.JObject first;
            // The first request after the baseline asks for the battle list from offset 0.
            lock (_game.Requests) first = _game.Requests.Skip(before).First(r => r.action == "getRanking").fields;
            Assert.Equal("battle", (string)first["type"]);
            Assert.Equal("0", (string)first["offset"]);
            // When the list's end becomes visible, the page asks for more, starting at offset 2.
            _game.Until(() =>
            {
                lock (_game.Requests)
                    return _game.Requests.Skip(before).Any(r => r.action == "getRanking" && (string)r.fields["offset"] == "2");
            }, "the next page, as the list's end shows");
            Shows("RankingEntry/profile/top: Carol");
            // The player's own position is shown in a separate row, here 3.
            Assert.Contains("MyRangeMe(Clone)/position: 3", _game.Screen());

            // the groups' tab lists groups, with their founders
            Assert.Equal("group", (string)Sends("getRanking", "click nav/group")["type"]);
            Shows("RankingEntry/profile/middle: Founder: Rider");
            // Sent returns the fields of the latest getRanking, which must be the groups' second
            // page.
            _game.Until(() => (string)_game.Sent("getRanking")["offset"] == "2", "the groups' next page");

            Assert.Equal("town", (string)Sends("getRanking", "click nav/town")["type"]);
            Shows("titleText: Town ranking");
            Shows("RankingEntry/profile/top: Carol");

            Assert.Equal("1004", (string)Sends("getUser", "click RankingEntry/logo")["userID"]);
            Shows("window Fullscreen/ProfilePageController");
        }

        [Fact]
        public void HallOfFameShowsTheTopThreeAndTheirCoins()
        {
            _game.Home();
            OpenMenu();
            Sends("getRanking", "send MenuPage OnShowRankingsClick");
            // The hall-of-fame tab uses its own action. A yearMonthIndex of 0 selects the first
            // period in its list.
            var hof = Sends("getRankingHof", "click nav/hof");
            Assert.Equal("hof", (string)hof["type"]);
            Assert.Equal("0", (string)hof["yearMonthIndex"]);
            Shows("top1/player/top: Carol");
            var screen = _game.Screen();
            // The amount shown for first place is 100 coins.
            Assert.Contains("top1/amount: 100", screen);
            Assert.Contains("top3/player/top: Bob", screen);

            // The details view lists each place together with its reward.
            _game.Do("click preview/showDetails");
            Shows("RankingEntry/rewardAmount: 100", "the details with rewards");
        }

        [Fact]
        public void GroupHallOfFameShowsTheTopGroupsAndTheirCoins()
        {
            _game.Home();
            Menu("OnShowRankingsClick");
            // The frames let the leaderboards finish loading before another tab is clicked.
            _game.Do("frames 30");
            Assert.Equal("groupHof", (string)Sends("getRankingHof", "click nav/groupHof")["type"]);
            Shows("top1/group/top: Iron Wolves");
            Assert.Contains("top2/amount: 100", _game.Screen());   // a group's reward (a player's second gets 50)

            _game.Do("click preview/showDetails");
            Shows("RankingEntry/rewardAmount: 200", "the details with the groups' rewards");
            Sends("getRanking", "click nav/battle");   // the rankings open on the leaderboards again
        }

        [Fact]
        public void RanksOverviewShowsAllRanksAndTheProgress()
        {
            _game.Home();
            _game.Do("send topLeft OnShowRanksPageClick");
            Shows("window UiController/_content/window/content/RanksPage");
            var screen = _game.Screen();
            // The shown rank progress uses the client model's rankPoints, out of 100 for the
            // current rank.
            Assert.Contains("RanksPage(Clone)/rankPoints: " + drataVio.models.Models.user.rankPoints + " / 100", screen);
            // The overview lists all ranks, up to rank 6 in its right column.
            Assert.Contains("rightCol/RankItem(Clone)/rankNumber: 6", screen);
            Assert.Contains("titleText: Ranks", screen);
        }

        [Fact]
        public void InboxListsThreadsIgnoresAndOpensOne()
        {
            _game.Home();
            OpenMenu();
            int before;
            // Baseline, so that the first getThreads after opening the inbox can be found.
            lock (_game.Requests) before = _game.Requests.Count;
            Sends("getThreads", "send MenuPage OnShowMessagingClick");
            Newtonsoft.Json.Linq.JObject first;
            lock (_game.Requests) first = _game.Requests.Skip(before).First(r => r.action == "getThreads").fields;
            // By default the inbox hides ignored threads and starts at offset 0.
            Assert.Equal("0", (string)first["showIgnored"]);
            Assert.Equal("0", (string)first["offset"]);
            // When the end of the list shows, the next page is requested from offset 1.
            _game.Until(() =>
            {
                lock (_game.Requests)
                    return _game.Requests.Skip(before).Any(r => r.action == "getThreads" && (string)r.fields["offset"] == "1");
            }, "the next page, as the list's end shows");
            Shows("ThreadListItem/writerName: Carol");
            Assert.Contains("ThreadListItem/messageStub: See you at the harbour", _game.Screen());

            // Ignoring thread 7 sends ignoreThread "1", and the row then offers to unignore it.
            var ignore = Sends("setIgnoreThread", "send ThreadListItem OnIgnoreClick");
            Assert.Equal("7", (string)ignore["threadID"]);
            Assert.Equal("1", (string)ignore["ignoreThread"]);
            Shows("ThreadListItem/unignoreThread", "the unignore button");
            // Unignoring sends "0" for the same thread.
            Assert.Equal("0", (string)Sends("setIgnoreThread", "send ThreadListItem OnUnignoreClick")["ignoreThread"]);

            // The toggle reloads the list with showIgnored "1" and flips its caption to offer
            // hiding them again.
            Assert.Equal("1", (string)Sends("getThreads", "send ThreadListPage OnToggleIgnoredClick")["showIgnored"]);
            Shows("toggleIgnoredCaption: Hide ignored");
            Shows("ThreadListItem/writerName: Carol", "the threads with the ignored ones");

            // Opening a thread loads it by its ID and shows the thread view.
            Assert.Equal("7", (string)Sends("getThread", "send ThreadListItem OnShowThreadClick")["threadID"]);
            Shows("window Fullscreen/ThreadViewPage");
        }

        [Fact]
        public void ThreadIsReadAndAnswered()
        {
            _game.Home();
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse(@"{""mail"": {""threads[0].status"": ""unread""}}"));   // Carol wrote again
            Menu("OnShowMessagingClick");
            Shows("ThreadListItem/writerName: Carol");
            // Because the thread is unread, opening it also sends markThreadRead for thread 7.
            Assert.Equal("7", (string)Sends("markThreadRead", "send ThreadListItem OnShowThreadClick")["threadID"]);
            Shows("ThreadPost(Clone)/message: Hi Tester, join my group?");
            // The reply button stays disabled until text has been typed and the value-changed
            // handler has run.
            Assert.Contains("replyButton (disabled)", _game.Screen());

            _game.Do("type ThreadViewPage/replyInput On my way");
            _game.Do("send ThreadViewPage OnReplyValueChanged");
            var reply = Sends("sendReply", "send ThreadViewPage OnReplyButtonClick");
            Assert.Equal("7", (string)reply["threadID"]);
            Assert.Equal("On my way", (string)reply["message"]);
            // The reply is added to the open thread's posts.
            Shows("ThreadPost(Clone)/message: On my way", "the reply in the thread");
        }

        [Fact]
        public void NewMessageGoesToTheRecipientsFound()
        {
            _game.Home();
            OpenMenu();
            Sends("getThreads", "send MenuPage OnShowMessagingClick");
            _game.Do("type messageForm/searchInput Ca");
            // The suggestion search sends the typed text. Its excluded list is empty because no
            // recipient has been chosen yet.
            var search = Sends("getSuggestions", "send messageForm OnStartSearchClick");
            Assert.Equal("Ca", (string)search["name"]);
            Assert.Equal("[]", (string)search["excluded"]);
            Shows("choiceContainer/RecipientItem(Clone)/recipientName: Carol");

            // Choosing a suggestion moves it from the choices into the recipients list.
            _game.Do("click choiceContainer/RecipientItem/selectOrDeleteButton");
            Shows("recipientsList/RecipientItem(Clone)/recipientName: Carol", "Carol as recipient");
            _game.Do("type messageForm/message Meet at the docks");
            _game.Do("send messageForm OnMessageValueChanged");
            var sent = Sends("sendMessage", "send messageForm OnSendMessageClick");
            Assert.Equal("Meet at the docks", (string)sent["message"]);
            Assert.Equal("[1004]", (string)sent["recipients"]);
            // After sending, the chosen recipients are cleared from the form.
            _game.Until(() => !_game.Screen().Contains("recipientsList/RecipientItem"), "the recipients cleared");
        }

        [Fact]
        public void ChosenRecipientsStayListedWhenSearchingAgain()
        {
            // the players whose name starts with what was typed, without those chosen
            void Search(string name, string found)
            {
                _game.Do("type messageForm/searchInput " + name);
                Sends("getSuggestions", "send messageForm OnStartSearchClick");
                Shows("choiceContainer/RecipientItem(Clone)/recipientName: " + found, "the suggestions");
            }

            _game.Home();
            OpenMenu();
            Sends("getThreads", "send MenuPage OnShowMessagingClick");
            try
            {
                Search("Ca", "Carol");
                _game.Do("click choiceContainer/RecipientItem/selectOrDeleteButton#1");
                Search("a", "Alice");
                // The player chosen first, ID 1004, is excluded from the second search, so they
                // are missing from the new choices.
                Assert.Equal("[1004]", (string)_game.Sent("getSuggestions")["excluded"]);
                Assert.DoesNotContain("choiceContainer/RecipientItem(Clone)/recipientName: Carol", _game.Screen());
                _game.Do("click choiceContainer/RecipientItem/selectOrDeleteButton#1");
                Search("Bo", "Bob");
                var screen = _game.Screen();
                // The players already chosen stay in the recipients list after every new search.
                Assert.Contains("recipientsList/RecipientItem(Clone)/recipientName: Carol", screen);
                Assert.Contains("recipientsList/RecipientItem(Clone)/recipientName: Alice", screen);
            }
            finally
            {
                // Removes the chosen recipients even if an assertion failed, so the next inbox
                // test starts with an empty form. The loop stops early once none are left, and
                // removes at most the two chosen here.
                for (int i = 0; i < 2 && _game.Screen().Contains("recipientsList/RecipientItem"); i++)
                    _game.Do("click recipientsList/RecipientItem/selectOrDeleteButton");
            }
        }

        [Fact]
        public void ChatSendsShowsReportsAndTogglesGlobal()
        {
            _game.Home();
            Menu("OnShowChatClick");
            // The language channel is chosen before the message is sent, which makes the request's
            // type "lang", with the language "en".
            _game.Do("click ChatPageController/langChat");
            Shows("titleText: Chat");
            _game.Do("type ChatPageController/message Hello all");
            var sent = Sends("sendChatMessage", "send ChatPageController OnSubmitMessageClick");
            Assert.Equal("lang", (string)sent["type"]);
            Assert.Equal("en", (string)sent["lang"]);
            // The message appears once it comes back from the chat room, not as soon as it is
            // sent.
            Shows("ChatWindowMessage/message: Hello all", "the message back from the room");
            Assert.Contains("ChatWindowMessage/writername: Tester", _game.Screen());

            // Clicking a message opens a report dialog. Confirming it reports message 1 in the
            // "lang" channel.
            _game.Do("send ChatWindowMessage OnClick");
            Shows("dialog/title: Report message");
            var report = Sends("reportChatMessage", "click dialog/btn1");
            Assert.Equal("1", (string)report["messageID"]);
            Assert.Equal("lang", (string)report["channel"]);
            _game.Until(() => !_game.Screen().Contains("dialog/title"), "the dialog closed");

            // Reads the stored setting and toggles it twice, so the test works from either
            // starting value and leaves it as it was.
            var global = GlobalChat();
            ModifiesUser("chat_global", global ? "0" : "1", "send ChatPageController OnToggleChannelClick");
            _game.Until(() => GlobalChat() == !global, "the setting stored");
            ModifiesUser("chat_global", global ? "1" : "0", "send ChatPageController OnToggleChannelClick");
            _game.Until(() => GlobalChat() == global, "the setting back");
        }

        [Fact]
        public void HudTickerCyclesChannelsJoinsGlobalAndOpensTheChat()
        {
            _game.Home();
            // The server pushes a global chat message event, as if another player had written to
            // the global channel.
            _game.Server.PushEvents("{\"$type\":\"chatMessageEvent\",\"message\":{\"chatType\":\"global\",\"messageID\":5,\"dt\":\"2026-12-01T10:00:00Z\",\"message\":\"Hi from the ticker\",\"writer\":{\"$type\":\"user\",\"userID\":1002,\"name\":\"Alice\",\"image\":\"1.1.4.0.5.0.0.0.0.0.1\",\"rank\":3}}}");
            // The ticker is switched through its sections, at most four times, until the global
            // chat section is showing.
            for (int i = 0; i < 4 && !_game.Screen().Contains("infoOverlay/header: Global chat"); i++)
                _game.Do("send infoOverlay OnSwitchSectionClick");
            // The ticker text contains rich-text closing tags between the writer's name and the
            // message.
            Shows("Alice: </color></size>Hi from the ticker", "the message in the ticker");

            _game.Do("send chatDisplay OnOpenChatWindowClick");
            Shows("ChatPageController(Clone)/titleText: Global chat");
            Assert.Contains("ChatWindowMessage/message: Hi from the ticker", _game.Screen());
            // Global chat is switched off if it is on, so that the join button below has something
            // to do.
            if (GlobalChat()) ModifiesUser("chat_global", "0", "send ChatPageController OnToggleChannelClick");
            _game.Until(() => !GlobalChat(), "global chat off");
            _game.Home();

            // Joining from the HUD stores chat_global as "1" and brings the global section back to
            // the ticker.
            ModifiesUser("chat_global", "1", "send infoOverlay OnJoinGlobalClick");
            Shows("infoOverlay/header: Global chat");
        }

        // runs the command and then frames until the server has received the action; returns its fields
        private Newtonsoft.Json.Linq.JObject Sends(string action, string command)
        {
            // The count is taken before the command, so only a new request of this action ends the
            // wait. The fields of the latest one are then returned.
            int before = Count(action);
            _game.Do(command);
            _game.Until(() => Count(action) > before, "request " + action);
            return _game.Sent(action);
        }

        /// <summary>
        /// Reads the setting from the server's stored user, not from the client's model.
        /// </summary>
        private bool GlobalChat() => (bool)_game.Server.GetModel("user")["settings"]["chat_global"];

        // runs the command and then frames until the server has received modifyUser setting that field to that value
        private void ModifiesUser(string field, string value, string command)
        {
            // Only requests after the baseline are searched, and both field and value must match.
            // This way an earlier modifyUser, or one for another field, cannot end the wait.
            int before;
            lock (_game.Requests) before = _game.Requests.Count;
            _game.Do(command);
            _game.Until(() =>
            {
                lock (_game.Requests)
                    return _game.Requests.Skip(before).Any(r => r.action == "modifyUser" && (string)r.fields["field"] == field && (string)r.fields["value"] == value);
            }, "modifyUser " + field + " = " + value);
        }

        private int Count(string action)
        {
            // Counts every recorded request with this action name, under the list's lock.
            lock (_game.Requests) return _game.Requests.FindAll(r => r.action == action).Count;
        }
    }
}
