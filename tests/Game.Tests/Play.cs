using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Base of the tests that play the game from its start program: the game server stand-in is
    /// up, no sign-in user is set, and the commands are the start program's own.
    /// </summary>
    public abstract class Play : World
    {
        protected readonly GameServer server = GameServer.Start(EngineLoop.ResourcesFolder);

        readonly System.Func<long> wallClock = GameServer.Clock;

        /// <summary>Days the server's clock runs ahead once it follows the frames.</summary>
        protected long serverDaysAhead;

        protected Play()
        {
            StandInSettings.SignInUserId = null;
            StandInSettings.SignInUserName = null;
            StandInSettings.SignInUserFriends = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
            GameServer.Clock = wallClock;
        }

        /// <summary>
        /// The server's clock runs with the frames, as in the start program, so `wait` moves it as
        /// it moves the game's clock.
        /// </summary>
        protected void ServerClockFollowsFrames()
        {
            long start = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            GameServer.Clock = () => start + serverDaysAhead * 86400 + (long)Time.realtimeSinceStartup;
        }

        /// <summary>A player who has picked a language and played the tutorial: the next start opens the title.</summary>
        protected static void PastTheTutorial()
        {
            PlayerPrefs.SetString("GAME_LANG", "en");
            PlayerPrefs.SetInt("OS_TUTORIAL_PLAYED", 1);
            PlayerPrefs.Save();
        }

        /// <summary>A guest who plays from the title to home and closes the boxes of home's first open; its uid.</summary>
        protected static string GuestAtHome()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            CloseHomeBoxes();
            return OS_LoginManager.instance.activeSession.uid;
        }

        /// <summary>
        /// The sign-in user uid, through Facebook, at home with the boxes of home's first open closed.
        /// A seed player has logged in today already, so no daily reward moves its money.
        /// </summary>
        protected System.Text.Json.Nodes.JsonObject SignedInAtHome(string uid, string keepOpen = null)
        {
            if (server.Player(uid) != null)
                server.Player(uid)["state"]["last_login_day"] = (GameServer.Clock() / 86400).ToString();
            PastTheTutorial();
            StandInSettings.SignInUserId = uid;
            Program.Launch();
            Type("wait 5", "click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 3");
            CloseHomeBoxes(keepOpen);
            return server.Player(uid);
        }

        /// <summary>
        /// Closes the boxes that home opens by itself (school, notices, stamp, coach, supply box), each
        /// with its shown button, up to the one named keepOpen.
        /// </summary>
        protected static void CloseHomeBoxes(string keepOpen = null)
        {
            for (UIMCSMessageBox box = Object.FindObjectOfType<UIMCSMessageBox>(); box != null; box = Object.FindObjectOfType<UIMCSMessageBox>())
            {
                if (keepOpen != null && box.name.StartsWith(keepOpen))
                    return;
                UIButton button = box.btnNegative != null && box.btnNegative.gameObject.activeInHierarchy ? box.btnNegative : box.btnPositive;
                Program.Click(button.gameObject);
                Type("wait 1");
            }
        }

        /// <summary>The device is started again on the same data: a new world, then the first scene.</summary>
        protected static void Restart()
        {
            EngineLoop.Reset();
            Program.Launch();
        }

        protected static void Type(params string[] commands)
        {
            foreach (string command in commands)
                Program.Run(command);
        }

        /// <summary>True when the screen shows this label text or clickable path.</summary>
        protected static bool Shows(string text)
        {
            foreach (string line in Program.Screen())
                if (line.EndsWith(": " + text) || line.EndsWith("/" + text))
                    return true;
            return false;
        }

        protected static List<string> Screen()
        {
            return Program.Screen();
        }
    }
}
