using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rankings of the modes (friends and world tabs) opened from home, the stage ranking, last
    /// week's ranking at home, and the schools: choosing one and its rankings. Scores come from the
    /// server's record, as the end of a game posts them.
    /// </summary>
    public class RankingsAndSchoolsTests : Play
    {
        public RankingsAndSchoolsTests()
        {
            // This runs in the constructor, so it applies before any test signs in. xUnit creates
            // a new instance for each test.
            ServerClockFollowsFrames();
        }

        /// <summary>Signs in with Facebook as uid, whose friends play the game, up to home with its first boxes closed.</summary>
        static void Home(string uid, params string[] friends)
        {
            PastTheTutorial();
            StandInSettings.SignInUserId = uid;
            StandInSettings.SignInUserFriends = string.Join(",", friends);
            Program.Launch();
            // Both agreement boxes are checked, and then the wait lets home load before its boxes
            // are closed.
            Type("wait 5", "click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            CloseHomeBoxes();
        }

        /// <summary>The rows of the newest open box's ranking list: "place name score".</summary>
        static List<string> Rows()
        {
            List<string> rows = new List<string>();
            // Only the grid under the last message box found is read, one row per child in grid
            // order. A box without rows gives an empty list.
            UIGrid grid = System.Linq.Enumerable.Last(UnityEngine.Object.FindObjectsOfType<UIMCSMessageBox>()).GetComponentInChildren<UIGrid>();
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                // Each row keeps its labels under panelContents. A missing label would throw on
                // the lookup.
                Transform row = grid.transform.GetChild(i).Find("panelContents");
                rows.Add(Text(row, "lbl_position") + " " + Text(row, "lblName") + " " + Text(row, "lbl_score"));
            }
            return rows;
        }

        static string Text(Transform row, string label)
        {
            return row.Find(label).GetComponent<UILabel>().text;
        }

        /// <summary>The player's scores of the week in the server's record, as the end of a game writes them.</summary>
        JsonObject Scores(string uid)
        {
            // This returns the live week object for the server clock's current week, so setting a
            // key on it posts that week's score.
            return server.WeekScores(server.Player(uid), GameServer.Clock());
        }

        [Fact]
        public void SurvivalRanksTheWorldAndTheFriendsByTheWeekScoreAndAPostedScoreMovesThePlayer()
        {
            Home("fb500", "1001", "1003");
            Type("click btnSurvival");
            // The world tab ranks everyone by week score and puts the signed-in player last with
            // "No score".
            Assert.Equal(new[] { "1 Iron Bear 15,400", "2 Night Owl 8,700", "3 Red Hawk 3,100", "4 fb500 No score" }, Rows());

            Type("click tabFriends");
            // The friends tab keeps only the listed friends and the player, numbered again from 1.
            Assert.Equal(new[] { "1 Iron Bear 15,400", "2 Red Hawk 3,100", "3 fb500 No score" }, Rows());
            Assert.True(Shows("You"));

            // 9,000 lies between 15,400 and 8,700, so once the box is opened again the player
            // moves to place 2.
            Scores("fb500")["survival"] = "9000";
            // Closing and reopening the box fetches the list again, so it picks up the new score.
            Type("click btnNegative", "click btnSurvival");
            Assert.Equal(new[] { "1 Iron Bear 15,400", "2 fb500 9,000", "3 Night Owl 8,700", "4 Red Hawk 3,100" }, Rows());
        }

        [Fact]
        public void RunTellsAGuestToSignInAndAsksTheServerNothing()
        {
            GuestAtHome();
            Type("click btnRun");
            Assert.True(Shows("Sign in to take part in the rankings."));
            // Besides the sign-in message, the guest gets no ranking rows.
            Assert.Empty(Rows());
        }

        [Fact]
        public void PvpRanksByBattlePointsAndItsStartStartsAVersusGame()
        {
            Home("fb501");
            Type("click btnPvpRanking");
            // PvP rows show battle points with a "P" suffix instead of a score.
            Assert.Equal(new[] { "1 Iron Bear 1,320P", "2 Night Owl 1,080P", "3 Red Hawk 990P", "4 fb501 0P" }, Rows());
            Assert.True(Shows("26 wins in 40 battles"));

            Type("click btnStart");
            // btnStart sets the team manager up to start versus mode.
            Assert.True(OS_TeamManager.instance.shouldStartVsMode());
        }

        [Fact]
        public void TheStageRankingRanksTheStagesBestScoresWithTheirStars()
        {
            Home("fb502");
            Type("click btnGameReady", "click btnRanking", "wait 1");
            Assert.Equal(new[] { "1 Iron Bear 5,200", "2 Night Owl 4,100", "3 Red Hawk 2,800", "4 fb502 No score" }, Rows());
            OS_UIClearRankIcon stars = UnityEngine.Object.FindObjectOfType<RankingPopupPanelController>().GetComponentInChildren<OS_UIClearRankIcon>();
            // For these best scores every star of the clear rank icon is active.
            Assert.All(stars.stars, star => Assert.True(star.gameObject.activeSelf));
        }

        [Fact]
        public void ASchoolChosenAtHomesFirstOpenGetsItsPlayersScoresInItsAreaAndTheCountry()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            // The chooser asks in four steps: level, city, district, then school. Each pick is
            // clicked by its label and gets a second for the next list to load.
            foreach (string pick in new[] { "Middle", "Seoul", "Gangnam-gu", "Daechi Middle School" })
            {
                Assert.True(Shows(pick));
                UIMCSMessageSchoolSelectBox box = UnityEngine.Object.FindObjectOfType<UIMCSMessageSchoolSelectBox>();
                foreach (UIButton option in box.grid.GetComponentsInChildren<UIButton>())
                    if (option.GetComponentInChildren<UILabel>().text == pick)
                        Program.Click(option.gameObject);
                Type("wait 1");
            }
            string uid = OS_LoginManager.instance.activeSession.uid;
            // The chosen school's id is stored on the server.
            Assert.Equal("7011", (string)server.Player(uid)["user"]["school_id"]);
            Assert.True(GameProgressManager.GetInstance().hasSchool());
            CloseHomeBoxes();

            // The player posts 5,000 run points before the school rankings are opened.
            Scores(uid)["run"] = "5000";
            Type("click btnSchoolRankingLocal");
            // Shows must match the joined text exactly, including the double spaces and the " / "
            // separators. The area list still includes schools with 0.
            Assert.True(Shows("1. Daechi Middle School  27,380 / 2. Hana Middle School  25,920 / 3. Yeoksam Elementary School  0 / 4. Gangnam High School  0 / "));
            Type("click btnNegative", "click btnSchoolRankingGlobal");
            Assert.True(Shows("1. Daechi Middle School  27,380 / 2. Hana Middle School  25,920 / 3. Mapo Middle School  8,590 / "));
        }

        [Fact]
        public void WithoutASchoolTheAreasRankingAsksToChooseOne()
        {
            GuestAtHome();
            Type("click btnSchoolRankingLocal");
            // A player without a school is asked first, and yes opens the chooser at its first
            // step.
            Assert.True(Shows("Choose your school to join the school ranking?"));
            Type("click btnPositive");
            Assert.True(Shows("Elementary"));
        }

        [Fact]
        public void LastWeeksRankingShowsOnceToThePlayersOfLastWeek()
        {
            Home("fb503");
            Scores("fb503")["run"] = "30000";

            // Moving the server a week ahead turns the 30,000 just posted into last week's score
            // when the game restarts.
            serverDaysAhead = 7;
            Restart();
            Type("wait 5");
            Assert.True(Shows("Last week's ranking"));
            // The player's 30,000 tops last week's list.
            Assert.Equal(new[] { "1 fb503 30,000", "2 Iron Bear 25,920", "3 Night Owl 22,380", "4 Red Hawk 8,590" }, Rows());
            Type("click btnNegative");
            // Closing last week's list brings up the new tournament box.
            Assert.True(Shows("A new tournament has started. Good luck!"));
            CloseHomeBoxes();

            Type("click btnSurvival");
            // In the new week nobody has a score yet, and only the player's own row is listed.
            Assert.Equal(new[] { "1 fb503 No score" }, Rows());

            Restart();
            Type("wait 5");
            // Last week's list shows only once: the next start does not open it.
            Assert.False(Shows("Last week's ranking"));
        }

        [Fact]
        public void APlayerWhoJoinedThisWeekSeesNoLastWeek()
        {
            // This is set before launch, so the player joins in the later week and has nothing
            // from the week before.
            serverDaysAhead = 7;
            PastTheTutorial();
            StandInSettings.SignInUserId = "fb504";
            Program.Launch();
            Type("wait 5", "click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 3");
            // A new Facebook player is first shown the school box, then the welcome notice.
            Assert.True(Shows("Your school"));
            Type("click btnNegative");
            Assert.False(Shows("Last week's ranking"));
            Assert.True(Shows("Welcome, commander"));
        }
    }
}
