/*
 * checks what booting leaves behind: the server holds a user named Tester, initApp was sent, and
 * the screen shows the town HUD with neither a loading screen nor the name screen.
 */
using Xunit;

namespace Tests
{
    [Collection("game")]
    public sealed class BootTests
    {
        private readonly Game _game;

        public BootTests(Game game)
        {
            _game = game;
        }

        [Fact]
        public void NewPlayerIsNamedAndReachesTheTownWithItsHud()
        {
            Assert.Equal("Tester", (string)_game.Server.GetModel("user")["name"]);
            Assert.NotNull(_game.Sent("initApp"));
            var screen = _game.Screen();
            Assert.DoesNotContain("loadingScreen", screen);
            Assert.DoesNotContain("window Fullscreen/NameOrLogin", screen);
            Assert.Contains("text UiController/_headUpDisplay/main/topLeft/coins", screen);
        }
    }
}
