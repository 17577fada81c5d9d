/*
 * These tests cover start-up and the intro, the menu's links and logout, the support form, the
 * blocked and update error screens, settings, views and Escape, audio, naming and terms, logging
 * in by PIN or e-mail, e-mail verification, account deletion, and the loss and recovery of the
 * connection. They drive the shared Game fixture with text commands, and check the screen dump,
 * the recorded requests and the game's static models. Answer and Data return IDisposable overrides
 * that are used in using blocks, so a changed server answer lasts only for that block. Flags that
 * tests set, such as EngineLoop.QuitRequested and the error screens, are reset inside the test so
 * later tests are not affected.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using drataVio;
using UnityEngine;
using Xunit;

namespace Tests
{
    // start, connection, navigation, intro, account, menu and settings
    [Collection("game")]
    public sealed class StartTests
    {
        private readonly Game _game;

        public StartTests(Game game)
        {
            _game = game;
        }

        /// <summary>
        /// In this file it is only used in using blocks, so the replaced answer for the action
        /// lasts only until the block ends.
        /// </summary>
        private static IDisposable Answer(string action, string json) => Game.Answer(action, json);

        /// <summary>
        /// Used here, in a using block, to give addCredentials an answer that changes the user.
        /// </summary>
        private static IDisposable Data(string folder, string action, string json) => Game.Data(folder, action, json);

        // what the game printed on standard output (OpenURL) while running the command
        private string Printed(string command)
        {
            // The old writer is put back in finally, so a command that throws cannot leave the
            // console redirected.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { _game.Do(command); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        // runs the command, then frames until the server got the action it sends; returns the action's fields
        private JObject Sends(string command, string action) => _game.Sends(action, command);

        /// <summary>
        /// Reads the dialog's active flag directly, so a dialog that is still fading out counts as
        /// shown.
        /// </summary>
        private static bool DialogShown => App.instance.dialog.gameObject.activeSelf;

        // answers the dialog with its first button and waits until its fade-out clip has hidden it
        private void AnswerDialog(string expectedText)
        {
            // Dialogs usually appear only after a server answer, so this frames until one is shown
            // before the text is checked.
            _game.Until(() => DialogShown, "the dialog");
            Assert.Contains(expectedText, _game.Screen());
            _game.Do("click dialog/btn1");
            _game.Until(() => !DialogShown, "the dialog closed");
        }

        private void OpenMenu()
        {
            // The HUD button sits under main/bottomRight. After ten frames the menu window must be
            // open.
            _game.Do("send main/bottomRight OnShowMainMenuClick");
            _game.Do("frames 10");
            Assert.Contains("window Fullscreen/MenuPage", _game.Screen());
        }

        [Fact]
        public void IntroRanAfterNamingThroughItsBattleAndEndedInTheTown()
        {
            _game.Home();
            lock (_game.Requests)
            {
                // IndexOf finds the first occurrence of each action, so the battle must come after
                // the first modifyUser and before the first reportTutorialFinished. A missing
                // reportTutorialFinished gives -1 and makes the range fail.
                var actions = _game.Requests.Select(r => r.action).ToList();
                var battle = actions.IndexOf("startBattle");
                Assert.InRange(battle, actions.IndexOf("modifyUser") + 1, actions.IndexOf("reportTutorialFinished") - 1);
                // The battle's params are a JSON string, and the sector it names must be the map's
                // first sector.
                Assert.Equal(drataVio.models.Models.map.sectors[0].sectorID, (int)JObject.Parse((string)_game.Requests[battle].fields["params"])["_sectorID"]);
            }
            Assert.Contains("window Fullscreen/BattleReport", _game.IntroReport);   // shown with its intro box, which the fixture continued
            // The intro has finished, and its battle overlay is no longer active.
            Assert.False(scene.Controllers.intro.IsRunning());
            Assert.False(scene.Controllers.battle.npcBattle.battleStart.introUserOverlay.activeSelf);
            Assert.Contains("text UiController/_headUpDisplay/main/topLeft/coins", _game.Screen());
            // The quest tutorial button is part of the HUD now visible.
            Assert.Contains("button GameController/questTutorial/_button", _game.Screen());   // the user changed after the intro
        }

        [Fact]
        public void MenuLinksPrintTheirSitesAndLogOutQuits()
        {
            _game.Home();
            OpenMenu();
            // Both links only print an OpenURL line, which includes the language suffix.
            Assert.Contains("OpenURL http://127.0.0.1/imprint_en", Printed("send MenuPage OnShowImprintClick"));
            Assert.Contains("OpenURL http://127.0.0.1/legal_en", Printed("send MenuPage OnShowLegalClick"));
            // Logging out sends logoutUser and then requests the engine to quit.
            Sends("send MenuPage OnLogoutClick", "logoutUser");
            _game.Until(() => EngineLoop.QuitRequested, "quit after log out");
            // The flag is cleared so the engine keeps running for the tests that follow.
            EngineLoop.QuitRequested = false;
        }

        [Fact]
        public void SupportRequestGoesOutWithItsCategoryAndIsConfirmed()
        {
            _game.Home();
            OpenMenu();
            _game.Do("send MenuPage OnShowSupportClick");
            _game.Do("frames 10");
            _game.Do("type SupportPage/inputMail tester@example.com");
            // The e-mail change handler decides whether the send button is enabled.
            _game.Do("send SupportPage OnEmailInputChanged");
            _game.Do("type SupportPage/inputMessage The car does not sell");
            // Selecting entry 2 in the category list determines the category and subcategory
            // values sent below.
            _game.Do("type SupportPage/categories 2");
            var fields = Sends("send SupportPage OnSubmitTicketClick", "requestSupport");
            Assert.Equal("tester@example.com", (string)fields["email"]);
            Assert.Equal("The car does not sell", (string)fields["message"]);
            Assert.Equal("49", (string)fields["category"]);
            Assert.Equal("10", (string)fields["subcategory"]);
            AnswerDialog("Your message was sent. We will answer soon.");
            // After a successful send, the message input is cleared, so its line ends right after
            // the colon.
            Assert.Contains("input UiController/_content/window/content/SupportPage(Clone)/inputMessage: \n", _game.Screen());
        }

        [Fact]
        public void SupportRequestIsRefusedWithoutMailAndShowsServerErrors()
        {
            _game.Home();
            OpenMenu();
            _game.Do("send MenuPage OnShowSupportClick");
            _game.Do("frames 10");
            _game.Do("type SupportPage/inputMail nomail");
            _game.Do("send SupportPage OnEmailInputChanged");
            // An address without an @ leaves the send button disabled.
            Assert.Contains("SupportPage(Clone)/btnSend (disabled)", _game.Screen());
            // Submitting anyway does not send a request. Instead it opens a dialog asking for the
            // address.
            _game.Do("send SupportPage OnSubmitTicketClick");
            AnswerDialog("Please enter your e-mail address.");

            _game.Do("type SupportPage/inputMail tester@example.com");
            _game.Do("send SupportPage OnEmailInputChanged");
            _game.Do("type SupportPage/inputMessage Hello");
            _game.Do("type SupportPage/categories 1");
            // A plain ERROR status shows a generic message.
            using (Answer("requestSupport", "{\"statusCode\":\"ERROR\",\"msg\":\"failed\"}"))
            {
                Sends("send SupportPage OnSubmitTicketClick", "requestSupport");
                AnswerDialog("Something went wrong. Please try again.");
            }
            // ERROR_FEEDBACK shows the server's msg text itself.
            using (Answer("requestSupport", "{\"statusCode\":\"ERROR_FEEDBACK\",\"msg\":\"Too many tickets\"}"))
            {
                Sends("send SupportPage OnSubmitTicketClick", "requestSupport");
                AnswerDialog("Too many tickets");
            }
        }

        [Fact]
        public void BlockedAndUpdateAnswersShowTheirScreensWhichOpenTheSiteAndQuit()
        {
            _game.Home();
            OpenSettings();
            // Any action can return ERROR_BLOCKED. Here it is a settings toggle's modifyUser.
            using (Answer("modifyUser", "{\"statusCode\":\"ERROR_BLOCKED\",\"msg\":null}"))
            {
                Sends("click SettingsPageController/questTracking", "modifyUser");
                _game.Until(() => App.instance.userBlocked.gameObject.activeSelf, "the blocked screen");
                // The blocked screen's button opens the support site and quits. The quit flag and
                // the screen are reset so later tests run normally.
                Assert.Contains("OpenURL http://127.0.0.1/support", Printed("send userBlocked OnClick"));
                Assert.True(EngineLoop.QuitRequested);
                EngineLoop.QuitRequested = false;
                App.instance.userBlocked.gameObject.SetActive(false);
            }
            // ERROR_UPDATE shows the update warning, whose button opens the game's page and quits.
            // It is reset the same way as the blocked screen.
            using (Answer("modifyUser", "{\"statusCode\":\"ERROR_UPDATE\",\"msg\":null}"))
            {
                Sends("click SettingsPageController/friendlist", "modifyUser");
                _game.Until(() => App.instance.updateWarning.gameObject.activeSelf, "the update screen");
                Assert.Contains("OpenURL http://127.0.0.1/gamePage", Printed("send updateWarning OnClick"));
                Assert.True(EngineLoop.QuitRequested);
                EngineLoop.QuitRequested = false;
                App.instance.updateWarning.gameObject.SetActive(false);
            }
            // The server's stored settings are expected to stay true after both replaced answers.
            Assert.True((bool)_game.Server.GetModel("user")["settings"]["questTracking"]);
            Assert.True((bool)_game.Server.GetModel("user")["settings"]["friendlist"]);
        }

        [Fact]
        public void SettingTogglesAreSavedOnTheServer()
        {
            _game.Home();
            OpenSettings();
            // The toggle starts on, so the first click sends "0", and the second sends "1" to
            // leave it as it was.
            Assert.Contains("toggle Fullscreen/SettingsPageController(Clone)/buildingLevel [on]", _game.Screen());
            var fields = Sends("click SettingsPageController/buildingLevel", "modifyUser");
            Assert.Equal("buildingLevel", (string)fields["field"]);
            Assert.Equal("0", (string)fields["value"]);
            _game.Do("frames 10");
            Assert.False((bool)_game.Server.GetModel("user")["settings"]["buildingLevel"]);
            Assert.Contains("SettingsPageController(Clone)/buildingLevel [off]", _game.Screen());
            Assert.Equal("1", (string)Sends("click SettingsPageController/buildingLevel", "modifyUser")["value"]);
            _game.Do("frames 10");
            Assert.Contains("buildingLevel [on]", _game.Screen());
        }

        [Fact]
        public void MapToggleAndBackKeySwitchViewsAndCloseWindows()
        {
            _game.Home();
            // The HUD controller is looked up so the toggle button's sprite can be compared.
            var hud = UnityEngine.Object.FindObjectOfType<drataVio.scene.ui.MainHudBottomRightController>();
            Assert.Contains("text GameController/town/main/infoText", _game.Screen());
            _game.Do("send main/bottomRight OnToggleMapClick");
            _game.Do("frames 30");
            // The map view hides the town's info text, and the button then shows the town sprite
            // for going back.
            Assert.DoesNotContain("text GameController/town/main/infoText", _game.Screen());
            Assert.Same(hud.townSprite, hud.toggleMapButtonImage.sprite);
            _game.Do("send main/bottomRight OnToggleMapClick");
            _game.Do("frames 30");
            Assert.Contains("text GameController/town/main/infoText", _game.Screen());
            Assert.Same(hud.mapSprite, hud.toggleMapButtonImage.sprite);

            // Escape with no window open opens the menu.
            _game.Do("key Escape");
            _game.Do("frames 5");
            Assert.Contains("window Fullscreen/MenuPage", _game.Screen());
            _game.Do("send MenuPage OnShowSupportClick");
            _game.Do("frames 5");
            Assert.Contains("window UiController/_content/window/content/SupportPage", _game.Screen());
            // With a window open, Escape closes it instead, and with the menu open it closes the
            // menu.
            _game.Do("key Escape");
            _game.Do("frames 30");
            Assert.DoesNotContain("SupportPage", _game.Screen());
            OpenMenu();
            _game.Do("key Escape");
            _game.Do("frames 5");
            Assert.DoesNotContain("MenuPage", _game.Screen());
        }

        [Fact]
        public void AudioSettingsAreSavedAndApplied()
        {
            _game.Home();
            OpenSettings();
            var sound = UnityEngine.Object.FindObjectOfType<scene.audio.SoundController>();
            // The "default" music source plays while music is enabled.
            var defaultMusic = sound.musicSources.First(m => m.name == "default");
            Assert.True(defaultMusic.isPlaying);
            var fields = Sends("click settingsPane/music/toggle", "modifyUser");
            Assert.Equal("music", (string)fields["field"]);
            Assert.Equal("0", (string)fields["value"]);
            // This waits for the client's own setting to turn off. Then the server's copy and the
            // playing state are checked.
            _game.Until(() => !drataVio.models.types.Settings.MUSIC.IsEnabled(), "music off");
            Assert.False((bool)_game.Server.GetModel("user")["settings"]["music"]);
            Assert.False(defaultMusic.isPlaying);
            Assert.Equal("1", (string)Sends("click settingsPane/music/toggle", "modifyUser")["value"]);
            // Switching music back on restarts the default source.
            _game.Until(() => defaultMusic.isPlaying, "the music playing again");

            // A volume of 3 puts the mixer's musicVol parameter somewhere between -79 and -1 dB. A
            // volume of 10 gives 0 dB, which is the value GetVolume reports back.
            _game.Do("type settingsPane/music/volume 3");
            Assert.True(sound.master.GetFloat("musicVol", out var quiet));
            Assert.InRange(quiet, -79f, -1f);
            _game.Do("type settingsPane/music/volume 10");
            Assert.True(sound.master.GetFloat("musicVol", out var loud));
            Assert.Equal(0f, loud, 3);
            Assert.Equal(10, prefabs.settings.MusicSetting.GetVolume());
        }

        private void OpenSettings()
        {
            OpenMenu();
            _game.Do("send MenuPage OnShowSettingsClick");
            _game.Do("frames 10");
        }

        [Fact]
        public void PlayerNameWasCheckedThenSaved()
        {
            _game.Home();
            // During start-up the name was first checked with checkNameExists and then saved with
            // modifyUser.
            Assert.Equal("Tester", (string)_game.Sent("checkNameExists")["name"]);
            lock (_game.Requests)
                Assert.Contains(_game.Requests, r => r.action == "modifyUser" && (string)r.fields["field"] == "name" && (string)r.fields["value"] == "Tester");
            Assert.Equal("Tester", drataVio.models.Models.user.name);
        }

        [Fact]
        public void NewPlayerAcceptedTheTermsBeforeTheNameWasSaved()
        {
            _game.Home();
            lock (_game.Requests)
            {
                // FindIndex returns -1 when no request matches. A missing acceptTerms therefore
                // fails the range, and so does one that comes after the name.
                var accepted = _game.Requests.FindIndex(r => r.action == "acceptTerms");
                var named = _game.Requests.FindIndex(r => r.action == "modifyUser" && (string)r.fields["field"] == "name");
                Assert.InRange(accepted, 0, named - 1);
            }
        }

        [Fact]
        public void LoginByPinSendsThePinAndAddsTheDevice()
        {
            _game.Home();
            prefabs.Fullscreen.Show<prefabs.LoginWithCredentials>();   // as NameOrLogin's login link, shown only to a player without a name
            _game.Do("frames 5");
            var before = _game.Count("sendDevicePin");
            // This short entry sends no sendDevicePin, as the unchanged count after ten frames
            // shows.
            _game.Do("type usernameOrEmailInput Ali");
            _game.Do("send LoginWithCredentials OnSendDevicePinClick");
            _game.Do("frames 10");
            Assert.Equal(before, _game.Count("sendDevicePin"));
            _game.Do("type usernameOrEmailInput OtherPlayer");
            Assert.Equal("OtherPlayer", (string)Sends("send LoginWithCredentials OnSendDevicePinClick", "sendDevicePin")["email"]);
            _game.Until(() => _game.Screen().Contains("window Fullscreen/EnterPin"), "the pin page");
            // A two-digit PIN leaves submit disabled. The four-digit PIN below enables it.
            _game.Do("type EnterPin/pinInput 12");
            _game.Do("send EnterPin OnPinValueChanged");
            Assert.Contains("EnterPin(Clone)/submit (disabled)", _game.Screen());
            _game.Do("type EnterPin/pinInput 1234");
            _game.Do("send EnterPin OnPinValueChanged");
            try
            {
                Assert.Equal("1234", (string)Sends("send EnterPin OnSubmitPinClick", "addDeviceWithPin")["pin"]);
                AnswerDialog("This device is now linked to your account.");
                Assert.DoesNotContain("window Fullscreen/EnterPin", _game.Screen());
                Assert.Equal("OtherPlayer", drataVio.models.Models.user.name);   // the account's user came with the answer
            }
            finally
            {
                // The answer replaced the user with the linked account, so the name is set back
                // for the following tests.
                _game.Refresh(@"{""user"":{""name"":""Tester""}}");
            }
        }

        [Fact]
        public void EmailLoginRegistersANewAddressAndSendsAPinForAKnownOne()
        {
            _game.Home();
            OpenSettings();
            _game.Do("send SettingsPageController OnLoginClick");
            _game.Do("frames 5");
            _game.Do("type LoginOrRegister/emailInput new@example.com");
            // Changing the address asks the server whether it is known. For an unknown address,
            // starting the game registers it with addCredentials.
            Assert.Equal("new@example.com", (string)Sends("send LoginOrRegister OnEmailValueChanged", "checkEmailExists")["email"]);
            _game.Do("frames 10");
            Assert.Equal("new@example.com", (string)Sends("send LoginOrRegister OnStartGameClick", "addCredentials")["email"]);

            var facebook = _game.Count("addCredentialsFacebook");
            // the Facebook sign-in stand-in refuses: the game's promise has no handler for that, and logs it
            _game.Logs("not logged in to Facebook", () => _game.Do("send LoginOrRegister OnFacebookLoginClick"));
            _game.Do("frames 10");
            // No credentials request follows the refused social sign-in.
            Assert.Equal(facebook, _game.Count("addCredentialsFacebook"));

            // With an answer saying the address exists, starting the game sends a device PIN
            // instead and opens the PIN page.
            using (Answer("checkEmailExists", "{\"emailExists\":true,\"uniquePrefix\":false}"))
            {
                _game.Do("type LoginOrRegister/emailInput known@example.com");
                Sends("send LoginOrRegister OnEmailValueChanged", "checkEmailExists");
                _game.Do("frames 10");
                Assert.Equal("known@example.com", (string)Sends("send LoginOrRegister OnStartGameClick", "sendDevicePin")["email"]);
                _game.Until(() => _game.Screen().Contains("window Fullscreen/EnterPin"), "the pin page");
            }
        }

        [Fact]
        public void AddedEmailMustBeVerified()
        {
            _game.Home();
            OpenSettings();
            _game.Do("send SettingsPageController OnAddEmailClick");
            _game.Do("frames 5");
            _game.Do("type AddCredentials/emailInput mine@example.com");
            _game.Do("send AddCredentials OnEmailInputChanged");
            // This addCredentials answer also changes the user, setting the address and marking it
            // as needing verification.
            using (Data("changes", "addCredentials", "{\"user\":{\"email\":\"$email\",\"hasEmail\":true,\"needsVerification\":true}}"))
                Assert.Equal("mine@example.com", (string)Sends("send AddCredentials OnAddCredentialsClick", "addCredentials")["email"]);
            AnswerDialog("Your login is saved. Use it to play on other devices.");
            _game.Until(() => _game.Screen().Contains("window Fullscreen/VerifyEmail"), "the verify page");
            // The client model takes the address from that answer.
            Assert.Equal("mine@example.com", drataVio.models.Models.user.email);

            // the player follows the link in the mail: the next answer brings the verified user (here without the
            // address again, as the other tests expect)
            _game.Server.Change(JObject.Parse("{\"user\":{\"needsVerification\":false,\"email\":null,\"hasEmail\":false}}"));
            _game.Home();
            OpenSettings();
            // Any answer now brings the changed user, so a settings toggle is enough to fetch it.
            // The second toggle restores pushMessages.
            Sends("click SettingsPageController/pushMessages", "modifyUser");
            _game.Until(() => !drataVio.models.Models.user.needsVerification, "the verified user");
            Sends("click SettingsPageController/pushMessages", "modifyUser");
            _game.Do("frames 10");
            // Once verified, the verification page is no longer shown.
            Assert.DoesNotContain("VerifyEmail", _game.Screen());
        }

        [Fact]
        public void AccountPanelAndDeletingTheAccount()
        {
            _game.Home();
            OpenSettings();
            _game.Do("send SettingsPageController OnShowAccountClick");
            _game.Do("frames 5");
            Assert.Contains("SettingsPageController(Clone)/title: Account", _game.Screen());
            _game.Do("send SettingsPageController OnDeleteAccountClick");
            _game.Until(() => DialogShown, "the confirmation");
            // Confirming the dialog sends deleteUser. The account-deleted page opens, and the
            // dialog closes.
            Sends("click dialog/btn1", "deleteUser");
            _game.Until(() => _game.Screen().Contains("window Fullscreen/AccountDeleted"), "the deleted page");
            _game.Until(() => !DialogShown, "the dialog closed");
        }

        [Fact]
        public void LostConnectionIsShownReportedAndRecovered()
        {
            _game.Home();
            var status = UnityEngine.Object.FindObjectOfType<NetworkStatus>();
            // The initApp count is kept so the reconnect's own initApp can be recognised.
            var initApps = _game.Count("initApp");
            _game.Server.Stop();
            try
            {
                _game.Until(() => !drataVio.core.SocketConnection.IsOpen(), "the socket closed");
                _game.Until(() => status.noConnection.activeSelf, "the no-connection overlay");
                // The error dialog takes longer to appear than the overlay, so the wait gets a
                // larger limit.
                _game.Until(() => DialogShown, "the dead connection error", 1200);
                Assert.Contains("No connection to the server.", _game.Screen());
            }
            finally
            {
                // The server is restarted in finally, so a failed check does not leave it down for
                // the tests that follow.
                _game.Server.Restart();
            }
            // Reconnecting sends initApp again.
            _game.Until(() => _game.Count("initApp") > initApps, "initApp on reconnecting", 1200);
            _game.Until(() => drataVio.core.SocketConnection.IsConnected() && !status.noConnection.activeSelf, "the connection back");
            // The error dialog stays open after recovery, so it is answered here.
            AnswerDialog("No connection to the server.");
        }
    }
}
