/*
 * Plays the game's start from Program.Launch, through the first-run language pick, the title, the
 * EULA boxes and each way of signing in, up to the home scene. StandInSettings is set before
 * launching to choose which account a Facebook or Google sign-in returns. Restart then checks what
 * the second start remembers.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the game's start: the splash with the first-start language pick, the title's server
    /// checks, the EULA, and signing in as a guest, with Facebook or Google up to the home screen.
    /// </summary>
    public class StartAndSignInTests : Play
    {
        [Fact]
        public void TheFirstStartAsksForTheLanguageAndTheNextOneOpensTheTitle()
        {
            // With no language saved yet, the splash offers the choice, and picking one goes
            // straight into the tutorial level.
            Program.Launch();
            Type("wait 5");
            Assert.True(Shows("English"));

            Type("click btnEnglish");
            Assert.Equal("en", GameUtil.getPreferedLangCode());
            Assert.Equal("level_game_tutorial", Application.loadedLevelName);

            // With the language saved, the second start skips the choice and loads the title,
            // which has already read the server's notice.
            Restart();
            Type("wait 5");
            Assert.Equal("title", Application.loadedLevelName);
            Assert.True(Shows("Guest"));
            Assert.NotNull(GameProgressManager.GetInstance().remoteNotice["notice"]);
        }

        [Fact]
        public void AGuestGetsItsIdFromTheServerAndReachesHomeWithItsMoney()
        {
            // After PastTheTutorial, the launch is expected to reach the title.
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest");
            Assert.True(Shows("Play as a guest"));

            // The two positive clicks get past the guest box; the id is then issued by the server
            // and starts with guest_.
            Type("click btnPositive", "click btnPositive", "wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            string uid = OS_LoginManager.instance.activeSession.uid;
            Assert.StartsWith("guest_", uid);
            Assert.NotNull(server.Player(uid));
            Assert.True(Shows("1,100")); // 1,000 and the first day's stamp reward
        }
    
        [Fact]
        public void FacebookSignsInTheSetUserAfterTheEulaAndTheNextStartSignsInByItself()
        {
            PastTheTutorial();
            StandInSettings.SignInUserId = "fb100";
            StandInSettings.SignInUserName = "Kim";
            Program.Launch();
            Type("wait 5", "click btnFacebook");
            Assert.True(Shows("Terms of service"));

            // Declining the terms leaves the EULA unagreed and returns to the title's sign-in
            // buttons.
            Type("click btnNegative");
            Assert.False(EULAstatManager.isEulaAgreed());
            Assert.True(Shows("Facebook"));

            // Both boxes must be ticked before the sign-in goes on to home.
            Type("click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.NotNull(server.Player("fb100"));

            // The second start signs in with the saved session and skips the title.
            Restart();
            Type("wait 5");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.Equal("fb100", OS_LoginManager.instance.activeSession.uid);
        }

        [Fact]
        public void AGuestLinkedToAnAccountWithDataChoosesWhichDataToKeep()
        {
            StandInSettings.SignInUserName = "Kim";
            SignedInAtHome("fb100");
            // Runs twice, once for each answer in the migration box, and each round uses its own
            // data folder so the saved session starts empty.
            foreach (string answer in new[] { "btnPositive", "btnNegative" })
            {
                // Kim's record is reset to 700 coins each round, against the guest's 1600, so the
                // coins shown afterwards tell which data was kept.
                server.Player("fb100")["money"]["coins"] = "700";
                Application.persistentDataPath = System.IO.Path.Combine(Application.persistentDataPath, answer); // another device
                EngineLoop.Reset();
                // With no user set, GuestAtHome makes a new guest; the account id is set only just
                // before linking.
                StandInSettings.SignInUserId = null;
                string guest = GuestAtHome();
                server.Player(guest)["money"]["coins"] = "1600";
                Type("click btnSettings", "click btnLinkFacebook", "click UI Root/Anchor/panel message box(Clone)/pnlMessageBox/btnPositive", "wait 3");
                StandInSettings.SignInUserId = "fb100";
                Type("click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 5");
                Assert.True(Shows("Keep Kim's data (the guest's is deleted)"));
                Assert.True(Shows("Keep the guest's data (it replaces Kim's)"));

                Type("click UI Root/Anchor/panel message choose migration mode(Clone)/pnlMessageBox/" + answer, "wait 5");
                Assert.Equal("home", Application.loadedLevelName);
                Assert.Equal("fb100", OS_LoginManager.instance.activeSession.uid);
                Assert.False(OS_LoginManager.instance.IsMigrationInProgress);
                // btnPositive keeps the account's 700 and btnNegative the guest's 1,600; in both
                // cases the session is the account's and the guest record is deleted.
                Assert.True(Shows(answer == "btnPositive" ? "700" : "1,600"));
                Assert.Null(server.Player(guest));
            }
        }

        [Fact]
        public void GoogleSignsInTheSetUserAndAgreesToTheEulaOfTheVersionOnce()
        {
            PastTheTutorial();
            StandInSettings.SignInUserId = "g200";
            Program.Launch();
            Type("wait 5", "click btnGoogle");
            Assert.True(Shows("Terms of service"));

            Type("click chkAgreed1", "click chkAgreed2", "wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            // googleplus is the login type that the Google button records.
            Assert.Equal(OS_LoginManager.LOGIN_TYPE.googleplus, OS_LoginManager.instance.activeSession.loginType);

            // The agreement holds for its version only.
            Assert.False(EULAstatManager.shouldShowEULA());
            // Changing the stored version makes the terms show again.
            EULAstatManager.eula["ver"] = "2";
            Assert.True(EULAstatManager.shouldShowEULA());
        }

        [Fact]
        public void WithNoUserSetSigningInFailsAndTheTitleStays()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGoogle");
            // With no SignInUserId set, both services fail to sign in and the title stays loaded.
            Assert.True(Shows("CANT SIGIN IN GOOGLE"));

            Type("click btnPositive", "click btnFacebook", "click chkAgreed1", "click chkAgreed2");
            Assert.True(Shows("Can't connect to Facebook"));
            Assert.Equal("title", Application.loadedLevelName);
        }
    }
}
