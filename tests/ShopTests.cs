/*
 * Tests for the shop, payments, feedback popups, quests, news and tutorial hints, run against a
 * client and a fake server through the shared Game fixture. Most tests start from Home and set up
 * server state with Server.Change, then call Sync so the client fetches it. They drive the UI with
 * Do and Sends and check the printed Screen text or the client models. Tests that change server
 * data restore it at the end, because the next test sees the same fixture. Printed captures
 * console output such as opened URLs, and ShowPopups steps through queued feedback popups while a
 * test waits.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // The shop, payments, feedback popups, quests, news and tutorial hints.
    [Collection("game")]
    public sealed class ShopTests
    {
        /// <summary>
        /// xUnit gives every test class in the "game" collection the same instance, so state left
        /// behind by one test is what the next test starts from.
        /// </summary>
        private readonly Game _game;

        public ShopTests(Game game)
        {
            _game = game;
        }

        /// <summary>
        /// The 30 frames let the shop window open before the tab click is sent, and the 5 frames
        /// let the tab render before the screen is read.
        /// </summary>
        private void OpenShop(string tab)
        {
            _game.Do("send bottomRight OnOpenShopClick");
            _game.Do("frames 30");
            _game.Do("send Shop OnTabClick " + tab);
            _game.Do("frames 5");
        }

        /// <summary>
        /// The user starts with 50 coins and owns nothing. The VIP item costs 20 and leaves 30
        /// coins, and the boost then leaves 20, so the boost costs 10.
        /// </summary>
        [Fact]
        public void PremiumAndDurationItemsAreBoughtFromTheirDetailPanel()
        {
            _game.Home();
            // Empty premiumItems and durationItems mean neither item is owned, so both are offered
            // with a price.
            _game.Refresh("{\"user\":{\"coin\":50,\"premiumItems\":{},\"durationItems\":{}}}");
            OpenShop("shop_items");
            Assert.Contains("ShopItemPremium(Clone)/priceContainer/price: 20", _game.Screen());
            Assert.Contains("detailView/description: Show everyone that you are a VIP.", _game.Screen());
            Assert.Equal("vip", (string)Sends("buyPremiumItem", "send Shop/detailView OnActionClick")["type"]);
            // Once the item is owned, its price disappears from the entry.
            _game.Until(() => !_game.Screen().Contains("ShopItemPremium(Clone)/priceContainer/price"), "the item shown as active");
            // The trailing "\n" makes the check match the button line itself and not longer paths
            // such as detailView/buttonText.
            Assert.DoesNotContain("detailView/button\n", _game.Screen());
            Assert.Equal(30, drataVio.models.Models.user.coin);

            _game.Do("send Shop OnTabClick shop_durationItems");
            Assert.Contains("ShopItemDuration(Clone)/duration: 1d 0h", _game.Screen());
            Assert.Equal("salesBoost", (string)Sends("buyDurationItem", "send Shop/detailView OnActionClick")["type"]);
            // The coin count changes only after the server answers, so the test waits for it
            // instead of asserting at once.
            _game.Until(() => drataVio.models.Models.user.coin == 20, "the boost paid");
            _game.Home();
        }

        [Fact]
        public void ABoughtSkinIsActivated()
        {
            // This test does not call Refresh. The panel already offers Use, so the click sends
            // activateSkinItem rather than a purchase.
            _game.Home();
            OpenShop("shop_skins");
            var screen = _game.Screen();
            Assert.Contains("detailView/description: Gold: more health for your units.", screen);
            Assert.Contains("detailView/buttonText: Use", screen);
            Assert.Equal("gold", (string)Sends("activateSkinItem", "send Shop/detailView OnActionClick")["type"]);
            // Waits for the model to report the active skin, then gives the panel 5 frames to drop
            // its button.
            _game.Until(() => drataVio.models.Models.user.currentSkin == "gold", "the skin active");
            _game.Do("frames 5");
            Assert.DoesNotContain("detailView/button\n", _game.Screen());
            _game.Home();
        }

        [Fact]
        public void AChoiceItemIsUsedWithTheChosenAvatarItem()
        {
            _game.Home();
            // Shades gives the inventory one avatarItemChoice of type shades.
            _game.Refresh(Shades);
            OpenShop("shop_inventory");
            Assert.Contains("InventoryItemEntry(Clone)/caption: Shades of your choice", _game.Screen());
            // consumeArgs carries the avatar item the client chose for the choice item, here "3".
            // The next test changes key "3" in avatarItems, after which the client sends "-1"
            // instead.
            var sent = Sends("consumeInventoryItem", "send InventoryItemEntry OnConsumeClick");
            Assert.Equal("avatarItemChoice", (string)sent["itemClass"]);
            Assert.Equal("shades", (string)sent["itemType"]);
            Assert.Equal("3", (string)sent["consumeArgs"]);
            // The animatedOverlay announces the received item. The test clicks it and waits for it
            // to close, so Home starts from a clear screen.
            _game.Until(() => _game.Screen().Contains("animatedOverlay/caption: You used Shades of your choice"), "the received item");
            _game.Do("send animatedOverlay OnClick");
            _game.Until(() => !_game.Screen().Contains("animatedOverlay/caption"), "the overlay closed");
            _game.Home();
        }

        [Fact]
        public void AChoiceItemWhoseItemsAreAllOwnedIsTradedForCoins()
        {
            _game.Home();
            // The server's avatarItems are kept in owned so they can be restored. DeepClone lets
            // the edit to all leave owned untouched.
            var owned = (Newtonsoft.Json.Linq.JObject)_game.Server.GetModel("user")["avatarItems"];
            var all = (Newtonsoft.Json.Linq.JObject)owned.DeepClone();
            all["3"] = false;
            // The server gets the edited set, and Refresh(Shades) then gives the client the choice
            // item to consume.
            _game.Server.Change(new Newtonsoft.Json.Linq.JObject { ["user"] = new Newtonsoft.Json.Linq.JObject { ["avatarItems"] = all } });
            _game.Refresh(Shades);
            OpenShop("shop_inventory");
            Assert.Contains("InventoryItemEntry(Clone)/description: You own all these items already. Take coins instead.", _game.Screen());
            // The entry offers coins instead of an item, and the client sends consumeArgs "-1".
            Assert.Equal("-1", (string)Sends("consumeInventoryItem", "send InventoryItemEntry OnConsumeClick")["consumeArgs"]);
            _game.Until(() => _game.Screen().Contains("animatedOverlay/caption"), "the received coins");
            _game.Do("send animatedOverlay OnClick");
            _game.Until(() => !_game.Screen().Contains("animatedOverlay/caption"), "the overlay closed");
            _game.Home();
            // This puts the original avatarItems back, and Sync brings them to the client so later
            // tests see the original set.
            _game.Server.Change(new Newtonsoft.Json.Linq.JObject { ["user"] = new Newtonsoft.Json.Linq.JObject { ["avatarItems"] = owned } });
            Sync();
        }

        // the player holds a choice item for shades
        private const string Shades = "{\"user\":{\"inventory\":{\"items\":[{\"clazz\":\"avatarItemChoice\",\"type\":\"shades\",\"amount\":1}]}}}";

        [Fact]
        public void NoVideoIsOfferedForFreeCoinsOrBoosts()
        {
            _game.Home();
            // Both the coin tab and the boost tab are checked for video offers. The last assert
            // expects that no claimVideoRewardCoin request was recorded.
            OpenShop("shop_coins");
            Assert.DoesNotContain("adsCoin", _game.Screen());
            _game.Do("send Shop OnTabClick shop_durationItems");
            Assert.DoesNotContain("Ads", _game.Screen());
            Assert.Null(_game.Sent("claimVideoRewardCoin"));
            _game.Home();
        }

        [Fact]
        public void CoinPacksArePaidThroughPayPalAndCollectionsCollected()
        {
            _game.Home();
            OpenShop("shop_coins");
            // The coin tab opens on a collection product whose panel offers Collect. Clicking it
            // sends collectCollection for collection30.
            Assert.Contains("detailView/buttonText: Collect", _game.Screen());
            Assert.Equal("collection30", (string)Sends("collectCollection", "send Shop/detailView OnActionClick")["productID"]);

            // Selecting the coin pack switches the detail panel to Buy.
            _game.Do("send ShopItemCoins OnClick");
            Assert.Contains("detailView/buttonText: Buy", _game.Screen());
            // The coin count is read before the purchase. Paying only opens a URL on the device,
            // so the server's coins must stay the same afterwards.
            var coins = (int)_game.Server.GetModel("user")["coin"];
            // The client logs the URL it opens to the console. Printed captures that output, and
            // the 10 frames give the client time to write it.
            var printed = Printed(() =>
            {
                Assert.Equal("coins100", (string)Sends("createPaypalPayment", "send Shop/detailView OnActionClick")["productID"]);
                _game.Do("frames 10");
            });
            // The URL points at the fake server's port and carries mode=live and a URL-encoded
            // approval URL as query parameters.
            Assert.Contains("OpenURL http://127.0.0.1:" + _game.Server.Port + "/request/paypal/standalone.php?mode=live&approvalUrl=https%3A%2F%2Fwww.sandbox.paypal.com", printed);
            Assert.Equal(coins, (int)_game.Server.GetModel("user")["coin"]);
            _game.Home();
        }

        [Fact]
        public void ACollectionIsNotCollectedBeforeItsNextCollection()
        {
            _game.Home();
            // The second product's next-collection time is moved into the future, and the old
            // value is kept in due so it can be restored afterwards.
            var products = (Newtonsoft.Json.Linq.JArray)_game.Server.GetModel("payment")["products"];
            var due = products[1]["dtNextCollection"];
            products[1]["dtNextCollection"] = "2030-01-01T00:00:00Z";
            _game.Server.Change(new Newtonsoft.Json.Linq.JObject { ["payment"] = new Newtonsoft.Json.Linq.JObject { ["products"] = products } });
            Sync();
            OpenShop("shop_coins");
            var screen = _game.Screen();
            // While the collection is not due, the entry's button shows a number instead of
            // Collect, and the detail panel offers no Collect either.
            Assert.Contains("ShopItemCoins(Clone)/buttonText: 1", screen);
            Assert.DoesNotContain("ShopItemCoins(Clone)/buttonText: Collect", screen);
            Assert.DoesNotContain("detailView/buttonText: Collect", screen);
            _game.Home();
            // The original due value is restored and synced, so later tests can collect again.
            products[1]["dtNextCollection"] = due;
            _game.Server.Change(new Newtonsoft.Json.Linq.JObject { ["payment"] = new Newtonsoft.Json.Linq.JObject { ["products"] = products } });
            Sync();
        }

        [Fact]
        public void AServerEventIsQueuedAndShownAsAPopupThatCloses()
        {
            _game.Home();
            // The rank-up event is queued at the fake server. The popup is only checked after the
            // main menu has been opened and closed with Escape.
            _game.Server.PushEvents("{\"$type\":\"rankUpEvent\",\"newRank\":2}");
            _game.Do("frames 10");
            _game.Do("send bottomRight OnShowMainMenuClick");
            _game.Do("frames 10");
            _game.Do("key Escape");
            // ShowPopups clicks past any feedback popups queued earlier until the rank-up header
            // appears.
            _game.Until(() => ShowPopups("header: You are now Rank 2!"), "the rank-up popup");
            // Next closes the last queued popup, so the feedback container disappears from the
            // screen.
            _game.Do("send App/feedback OnNextClick");
            _game.Do("frames 10");
            Assert.DoesNotContain("App/feedback/showContainer", _game.Screen());
            _game.Home();
        }

        [Fact]
        public void AHintIsShownOnceAndSavedLocallyAndOnTheServer()
        {
            _game.Home();
            // Raising the gym to level 1 brings up the training hint. The hint must be recorded
            // once as a tutorialComplete request and once as PlayerPrefs key "training".
            Gym(1);
            _game.Until(() => ShowPopups("text: Spend your training points in the gym."), "the training hint");
            Assert.Equal(1, Completed("training"));
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("training", 0));
            // The guide button opens the BattleGuide window. After Escape, the hint text is gone
            // as well.
            _game.Do("click TutorialFeedback/guideButton");
            _game.Do("frames 10");
            Assert.Contains("window Fullscreen/BattleGuide", _game.Screen());
            _game.Do("key Escape");
            _game.Do("frames 10");
            Assert.DoesNotContain("Spend your training points in the gym.", _game.Screen());

            // Dropping the gym to 0 and raising it back to 1 sets up the same condition again.
            // Because the hint is saved, it stays hidden and the completion count stays at 1.
            Gym(0);
            Gym(1);
            _game.Do("frames 30");
            Assert.DoesNotContain("Spend your training points in the gym.", _game.Screen());
            Assert.Equal(1, Completed("training"));
            // The gym is reset to level 0 so other tests start without it.
            Gym(0);
        }

        // the gym's level in the town, as the server changes it
        private void Gym(int level)
        {
            // Reads the server's town buildings, sets the gym level, sends them back and syncs, so
            // the client sees the new level.
            var buildings = (Newtonsoft.Json.Linq.JObject)_game.Server.GetModel("town")["buildings"];
            buildings["gym"]["level"] = level;
            _game.Server.Change(new Newtonsoft.Json.Linq.JObject { ["town"] = new Newtonsoft.Json.Linq.JObject { ["buildings"] = buildings } });
            Sync();
        }

        // how often the server was told that the tutorial step was completed
        private int Completed(string step)
        {
            // Reads Requests under a lock on the list itself. A count above 1 would mean the step
            // was reported more than once.
            lock (_game.Requests)
                return _game.Requests.Count(r => r.action == "modifyUser" && (string)r.fields["field"] == "tutorialComplete" && (string)r.fields["value"] == step);
        }

        [Fact]
        public void QuestsAreTrackedAndClaimedAndMarkedReadOnClose()
        {
            _game.Home();
            // One unread quest is set on the server. Closing the quest window later with Escape
            // must send markQuestsRead and bring the count to 0.
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse("{\"user\":{\"numUnreadQuests\":1}}"));
            _game.Do("send middleLeft OnQuestsClick");
            _game.Do("frames 10");
            Assert.Contains("QuestEntry/title: Upgrade the main building", _game.Screen());
            Assert.Equal("1", (string)Sends("trackQuest", "send QuestEntry OnTrackQuestClick")["questID"]);
            _game.Do("frames 10");
            // The tracking setting is read before toggling. The first toggle sends its opposite
            // and the second sends it back, so it ends where it started. For example, if it was
            // on, the values sent are "0" and then "1".
            var on = drataVio.models.types.Settings.QUEST_TRACKING.IsEnabled();
            var sent = Sends("modifyUser", "send Quests OnToggleTrackingClick");
            _game.Do("frames 10");
            Assert.Equal("questTracking", (string)sent["field"]);
            Assert.Equal(on ? "0" : "1", (string)sent["value"]);
            Assert.Equal(on ? "1" : "0", (string)Sends("modifyUser", "send Quests OnToggleTrackingClick")["value"]);
            // Claiming the reward shows the overlay. After the overlay is closed, the claimed
            // quest's entry is gone.
            Assert.Equal("1", (string)Sends("claimQuestReward", "send QuestEntry OnClaimRewardClick")["questID"]);
            _game.Until(() => _game.Screen().Contains("animatedOverlay/caption"), "the reward");
            _game.Do("send animatedOverlay OnClick");
            _game.Until(() => !_game.Screen().Contains("QuestEntry/title: Upgrade the main building"), "the claimed quest gone");
            // Escape closes the quest window, and Sends waits until markQuestsRead has reached the
            // server.
            Sends("markQuestsRead", "key Escape");
            _game.Until(() => drataVio.models.Models.user.numUnreadQuests == 0, "the quests read");
            _game.Home();
        }

        [Fact]
        public void TheStarterQuestGuideJumpsToItsObjective()
        {
            _game.Home();
            var screen = _game.Screen();
            // The starter quest shows its caption and progress, 0 of 1 wins. Its guide button asks
            // the server for a duel opponent and opens the PvP page.
            Assert.Contains("_caption: Win your first battle", screen);
            Assert.Contains("_objective: Win battles: 0 / 1", screen);
            Sends("getDuelOpponent", "click questTutorial/_button");
            _game.Until(() => _game.Screen().Contains("window UiController/_content/window/content/PvPDetailsPage(Clone)"), "the PvP page");
            _game.Home();
        }

        [Fact]
        public void TheDailyRewardIsOfferedAndClaimed()
        {
            _game.Home();
            // A dtNext in the past with index 0 makes the reward available. The page shows 100 for
            // it, and claiming makes it unavailable and moves the index to 1.
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse("{\"user\":{\"dailyReward\":{\"offset\":0,\"index\":0,\"dtNext\":\"2020-01-01T00:00:00Z\"}}}"));
            Sync();
            Assert.True(drataVio.models.Models.user.dailyReward.available);
            // ShowPopups clears feedback popups queued ahead of the daily reward page.
            _game.Until(() => ShowPopups("window Fullscreen/DailyRewardPage"), "the daily reward page");
            Assert.Contains("DailyRewardPage(Clone)/_description: 100", _game.Screen());
            Sends("claimDailyReward", "send DailyRewardPage OnClaimButtonClick");
            _game.Until(() => _game.Screen().Contains("animatedOverlay/caption"), "the reward");
            _game.Do("send animatedOverlay OnClick");
            _game.Until(() => !_game.Screen().Contains("DailyRewardPage"), "the page closed");
            Assert.False(drataVio.models.Models.user.dailyReward.available);
            Assert.Equal(1, drataVio.models.Models.user.dailyReward.index);
        }

        [Fact]
        public void NewsShowTheHtmlNewsTheLastGroupWarAndWantedPlayersWithTheirLinks()
        {
            _game.Home();
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse("{\"user\":{\"numUnreadNews\":1}}"));
            Sync();
            _game.Do("send bottomRight OnShowMainMenuClick");
            _game.Do("frames 10");
            // The markNewsRead count is taken before opening the news, so the wait below looks for
            // a new request and not an older one.
            var read = _game.Count("markNewsRead");
            Sends("getNewsData", "send MenuPage OnShowNewsClick");
            _game.Until(() => _game.Count("markNewsRead") > read, "request markNewsRead");
            _game.Until(() => _game.Screen().Contains("newsHeader: Season start"), "the news");
            var screen = _game.Screen();
            // The screen text shows the news HTML as text blocks. Bold and color tags are kept as
            // rich text, list items are numbered, and lines are joined with " | ".
            Assert.Contains("Text(Clone):  | Welcome, <b>bikers</b>! | <color=#ff0000>New bikes</color> are in. | ", screen);
            Assert.Contains("Text(Clone):  |   1. Build |   2. Ride | ", screen);
            // The last group war is told as a story with its duration and winner. Only one
            // wanted-player entry is expected.
            Assert.Contains("gwStory: <b>Alpha MC</b> fought <b>Beta MC</b> for 1h 00m. <b>Alpha MC</b> won the war.", screen);
            Assert.Contains("hofEntry0/nick: Dave", screen);
            Assert.DoesNotContain("hofEntry1", screen);
            // Clicking the news image and a social link each open a URL, which Printed captures
            // from the console.
            var printed = Printed(() =>
            {
                _game.Do("click NewsImage");
                _game.Do("send NewsPageController OnSocialLinkClick facebook");
            });
            Assert.Contains("OpenURL http://127.0.0.1:9/bikes", printed);
            Assert.Contains("OpenURL http://127.0.0.1/facebook", printed);
            // The unread news count reaches 0 only after the client has handled the server's
            // answer to markNewsRead.
            _game.Until(() => drataVio.models.Models.user.numUnreadNews == 0, "the news read");
            // The wanted-player button leads to the ranking page.
            _game.Do("send NewsPageController OnHofClick");
            _game.Do("frames 10");
            Assert.Contains("window Fullscreen/RankingPageController", _game.Screen());
            _game.Home();
        }

        [Fact]
        public void AnOfferShowsItsPopupAndHudButtonBothOpeningTheCoinShop()
        {
            _game.Home();
            // An advOffer of type paymentProductOffer for coins100, with an end time in the
            // future, brings up both the offer popup and the HUD offer button with its countdown.
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse("{\"payment\":{\"advOffer\":{\"$type\":\"paymentProductOffer\",\"offerID\":7,\"dtEnd\":\"2030-01-01T00:00:00Z\",\"productID\":\"coins100\"}}}"));
            Sync();
            _game.Until(() => ShowPopups("window Fullscreen/PaymentOffers"), "the offer popup");
            var screen = _game.Screen();
            Assert.Contains("PaymentOffers(Clone)/productOffer/description: 100 coins", screen);
            Assert.Contains("button UiController/_headUpDisplay/main/topRight/offer/offerButton", screen);
            Assert.Contains("topRight/offer/offerButton/offerCountdown: 1", screen);
            // Clicking the popup's content opens the coin pack's detail in the shop. The first
            // Escape goes back to the offer popup, and the second closes every fullscreen window.
            _game.Do("send PaymentOffers OnContentClick");
            _game.Do("frames 10");
            Assert.Contains("detailView/description: 100 coins", _game.Screen());
            _game.Do("key Escape");
            _game.Do("frames 10");
            Assert.Contains("window Fullscreen/PaymentOffers", _game.Screen());
            _game.Do("key Escape");
            _game.Do("frames 10");
            Assert.DoesNotContain("window Fullscreen/", _game.Screen());
            // The HUD offer button opens the shop directly.
            _game.Do("send topRight/offer OnOfferButtonClick");
            _game.Do("frames 10");
            Assert.Contains("window Fullscreen/Shop", _game.Screen());
            _game.Home();
            // Clearing advOffer restores the server state, and once it is synced the HUD button is
            // gone.
            _game.Server.Change(Newtonsoft.Json.Linq.JObject.Parse("{\"payment\":{\"advOffer\":null}}"));
            Sync();
            Assert.DoesNotContain("offerButton", _game.Screen());
        }

        // what the device printed outside the screen (e.g. the URLs it opened) while the commands ran
        private static string Printed(Action commands)
        {
            // The current console writer is saved and restored in finally, so a failing command
            // cannot leave Console redirected for later tests.
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                commands();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        // the player changes a setting and back: the answers bring the models the server changed meanwhile
        private void Sync()
        {
            // Toggling tracking twice leaves questTracking as it was. Sends waits for each
            // modifyUser request to reach the server, and the frames let its answer be applied
            // before Escape closes the quest window.
            _game.Do("send middleLeft OnQuestsClick");
            Sends("modifyUser", "send Quests OnToggleTrackingClick");
            _game.Do("frames 10");
            Sends("modifyUser", "send Quests OnToggleTrackingClick");
            _game.Do("frames 10");
            _game.Do("key Escape");
            _game.Do("frames 5");
        }

        // runs the device command and waits until the server has received the action; returns its fields
        private Newtonsoft.Json.Linq.JObject Sends(string action, string command) => _game.Sends(action, command);

        // whether the popup shows; passes the popups queued before it
        private bool ShowPopups(string popup)
        {
            // Meant as the condition of Until. Each check either finds the popup, or clicks Next
            // on a shown feedback popup so the queue moves on, then returns false so the waiting
            // caller checks again.
            var screen = _game.Screen();
            if (screen.Contains(popup)) return true;
            if (screen.Contains("App/feedback/showContainer/")) _game.Do("send App/feedback OnNextClick");
            return false;
        }
    }
}
