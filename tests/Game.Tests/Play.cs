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

        protected Play()
        {
            StandInSettings.SignInUserId = null;
            StandInSettings.SignInUserName = null;
        }

        public override void Dispose()
        {
            base.Dispose();
            server.Dispose();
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

        /// <summary>Closes the boxes that home opens by itself (school, notices, stamp, coach), each with its shown button.</summary>
        protected static void CloseHomeBoxes()
        {
            for (UIMCSMessageBox box = Object.FindObjectOfType<UIMCSMessageBox>(); box != null; box = Object.FindObjectOfType<UIMCSMessageBox>())
            {
                UIButton button = box.btnNegative != null && box.btnNegative.gameObject.activeInHierarchy ? box.btnNegative : box.btnPositive;
                button.gameObject.SendMessage("OnClick");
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
