using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the home hub: what it shows of the player from the server, its web pages and the
    /// back key that asks to quit.
    /// </summary>
    public class HomeHubTests : Play
    {
        [Fact]
        public void TheHubShowsTheCommanderAndTheLastStagePlayedThatTheServerHolds()
        {
            string uid = GuestAtHome();
            Assert.True(Shows("Murdoch"));
            Assert.False(Shows("Stage 1-2"));

            server.Player(uid)["user_extra"]["recently_played_level_id"] = "level_02";
            Restart();
            Type("wait 5");
            Assert.True(Shows("Area 1"));
            Assert.True(Shows("Stage 1-2"));
        }

        [Fact]
        public void TheBackKeyAsksToQuitAndYesEndsTheProgram()
        {
            GuestAtHome();
            Type("back");
            Assert.True(Shows("Quit"));

            Type("click btnNegative");
            Assert.False(EngineLoop.quitRequested);

            Type("back", "click btnPositive");
            Assert.True(EngineLoop.quitRequested);
        }
    }
}
