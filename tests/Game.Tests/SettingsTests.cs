/*
 * These tests open the settings panel from home, signed in as a guest or through Facebook, and
 * click its options. They check the live game state, the server's user record, and what survives a
 * Restart. Several options ask for confirmation, and the No constant clicks the message box's no
 * button by its full path. The language, tutorial and unregister tests end in a scene change, so
 * their waits must cover the restart through the splash.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The settings panel of the home screen: language, sound and control options, tutorial reset,
    /// consent, tickets, contact, logout and unregister.
    /// </summary>
    public class SettingsTests : Play
    {
        /// <summary>
        /// The full path picks the message box's own no button rather than another btnNegative on
        /// screen.
        /// </summary>
        const string No = "UI Root/Anchor/panel message box(Clone)/pnlMessageBox/btnNegative";

        /// <summary>Home as a guest (or as the sign-in user through Facebook), its first boxes closed.</summary>
        static void Home(bool facebook = false)
        {
            PastTheTutorial();
            Program.Launch();
            if (facebook)
                Type("wait 5", "click btnFacebook", "wait 3", "click chkAgreed1", "click chkAgreed2", "wait 3");
            else
                Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            CloseHomeBoxes();
        }

        static void Settings()
        {
            Type("click btnSettings");
        }

        static bool Toggle(string name)
        {
            // GameObject.Find returns null when nothing has that name, so a missing toggle throws
            // here.
            return GameObject.Find(name).GetComponent<UIToggle>().value;
        }

        static string User(GameServer server, string key)
        {
            // The helper is static, so the server is passed in.
            return (string)server.Player(OS_LoginManager.instance.activeSession.uid)["user"][key];
        }

        [Fact]
        public void PickingKoreanRestartsAtTheSplashWithFreshManagersAndKoreanLabels()
        {
            Home();
            Settings();
            Assert.True(Shows("Music"));
            // The ticket option does not show for a guest.
            Assert.False(Shows("Receive tickets"));
            GameProgressManager oldProgress = GameProgressManager.GetInstance();
            OS_GameData oldData = UnityEngine.Object.FindObjectOfType<OS_GameData>();

            // Confirming Korean restarts from the splash, and the 8-second wait reaches home
            // again.
            Type("click btnLanguage", "click btnKorean", "click btnPositive", "wait 8");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.True(Shows("설정"));
            Assert.False(Shows("Settings"));
            // No label may show a raw key made of capitals and digits joined by underscores, such
            // as "AB_CD", which would mean a missing translation.
            Assert.DoesNotContain(Screen(), line => System.Text.RegularExpressions.Regex.IsMatch(line, "label: [A-Z0-9]+(_[A-Z0-9]+)+$"));
            // The restart makes new managers instead of keeping the old objects.
            Assert.NotSame(oldProgress, GameProgressManager.GetInstance());
            Assert.NotNull(GameProgressManager.GetInstance());
            Assert.NotSame(oldData, UnityEngine.Object.FindObjectOfType<OS_GameData>());
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);

            CloseHomeBoxes();
            Settings();
            Assert.True(Shows("배경 음악"));
            // Choosing English and then answering no keeps "ko".
            Type("click btnLanguage", "click btnEnglish", "click " + No);
            Assert.Equal("ko", GameUtil.getPreferedLangCode());
            // The chooser stays open after no, so English is clicked again and confirmed this
            // time.
            Type("click btnEnglish", "click btnPositive", "wait 8");
            Assert.True(Shows("Settings"));
        }

        [Fact]
        public void MusicTurnedOffStaysOffAfterARestart()
        {
            Home();
            Settings();
            // One click mutes the music at once.
            Type("click chkBGM");
            Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));

            Restart();
            Type("wait 5");
            CloseHomeBoxes();
            Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));
            Settings();
            Assert.False(Toggle("chkBGM"));
            // Sound effects are left on.
            Assert.True(Toggle("chkSFX"));
        }

        [Fact]
        public void TheControlModeAndEasyControlAreKeptOverARestart()
        {
            Home();
            Settings();
            Assert.True(Toggle("chkTouch"));
            // btnPositive answers the easy control question, and joystick mode applies at once.
            Type("click chkJoystick", "click chkEasyControl", "click btnPositive");
            Assert.Equal(OS_ControlInput.INPUT_MODE.joystick, OS_ControlInput.instance.inputMode);
            Assert.False(Toggle("chkTouch"));

            Restart();
            Type("wait 5");
            CloseHomeBoxes();
            Settings();
            Assert.True(Toggle("chkJoystick"));
            Assert.False(Toggle("chkTouch"));
            Assert.True(Toggle("chkEasyControl"));
            // After the restart, easy control is already on and no question is asked.
            Assert.False(Shows("Turn easy control on or off?"));
        }

        [Fact]
        public void TutorialResetSendsTheGameToTheTutorialOnlyOnYes()
        {
            Home();
            Settings();
            Type("click btnTutorialReset", "click " + No);
            // Answering no keeps the tutorial from starting.
            Assert.False(OS_GameUtil.shouldStartTutorial());

            Type("click btnTutorialReset", "click btnPositive", "wait 6");
            // Answering yes loads the tutorial level.
            Assert.Equal("level_game_tutorial", Application.loadedLevelName);
        }

        [Fact]
        public void InfoShareConsentIsGivenAndWithdrawnOnTheServer()
        {
            Home();
            Settings();
            // Agreeing takes a confirm and then the second agreement box, after which the server
            // stores "1".
            Type("click btnInfoShareAgree", "click btnPositive", "click chkAgreed2");
            Assert.Equal("1", User(server, "eula_agree"));

            Type("click btnInfoShareCancel", "click " + No);
            // Answering no to withdrawal leaves the consent unchanged.
            Assert.Equal("1", User(server, "eula_agree"));
            Type("click btnInfoShareCancel", "click btnPositive");
            Assert.Equal("0", User(server, "eula_agree"));
        }

        [Fact]
        public void ReceivingTicketsIsSwitchedOnTheServerAndReadBack()
        {
            StandInSettings.SignInUserId = "fb100";
            StandInSettings.SignInUserName = "Kim";
            Home(facebook: true);
            Settings();
            // A Facebook player starts with tickets allowed.
            Assert.True(Toggle("chkAllowTicket"));

            Type("click chkAllowTicket");
            Assert.Equal("0", User(server, "allow_send_ticket"));
            Assert.False(GameProgressManager.GetInstance().allowTicket);
            // Settings are closed and opened again to show the value read back.
            Type("click btnNegative", "wait 1");
            Settings();
            Assert.False(Toggle("chkAllowTicket"));

            Type("click chkAllowTicket");
            Assert.Equal("1", User(server, "allow_send_ticket"));
            Assert.True(Toggle("chkAllowTicket"));
        }

        [Fact]
        public void ContactByEmailOpensTheComposerWithTheUserId()
        {
            Home();
            Settings();
            // The output is captured as in the notice link test, because the email composer only
            // appears as a console line.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Type("click btnContact", "click btnPositive");
            }
            finally
            {
                Console.SetOut(console);
            }
            string uid = OS_LoginManager.instance.activeSession.uid;
            // The subject carries the session uid.
            Assert.Contains("showEmailComposer(support@example.com, Support request (" + uid + ")", log.ToString());
        }

        [Fact]
        public void LogoutGoesBackToTheTitleWithItsLoginButtons()
        {
            StandInSettings.SignInUserId = "fb100";
            Home(facebook: true);
            Settings();
            Type("click btnLogout", "wait 12");
            Assert.Equal("title", Application.loadedLevelName);
            Assert.True(Shows("btnFacebook"));
            Assert.False(OS_LoginManager.instance.HasActiveSession);
            // Logout leaves the server record in place.
            Assert.NotNull(server.Player("fb100"));
        }

        [Fact]
        public void UnregisterRemovesTheServerRecordAfterItsConfirmBox()
        {
            Home();
            Settings();
            string uid = OS_LoginManager.instance.activeSession.uid;
            Type("click btnUnregister");
            // Unregistering warns that the account can't register again for 168 hours.
            Assert.True(Shows("Unregister this account? You can't register again for 168 hours."));
            Type("click " + No);
            Assert.NotNull(server.Player(uid));

            Type("click btnUnregister", "click btnPositive", "wait 8");
            // The record is removed only after yes.
            Assert.Null(server.Player(uid));
            // The device is wiped as new: the splash asks the language, then the title comes.
            Assert.Equal(GameUtil.getSplashSceneName(), Application.loadedLevelName);
            // The splash first asks for the language, and the restart afterwards reaches the title
            // with the guest button, since the device has no session.
            Type("click btnEnglish", "wait 2");
            Restart();
            Type("wait 8");
            Assert.Equal("title", Application.loadedLevelName);
            Assert.True(Shows("btnGuest"));
        }
    }
}
