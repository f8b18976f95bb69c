/*
 * Plays versus battles from home. OnlyOpponent empties the versus commanders of every other seed
 * player so the search can find only the one named; the battle is then started and fought with
 * auto battle, and the result panel's result is compared with both players' server records. The
 * challenger's record is fetched before play and read again afterwards for coins, week scores and
 * the last opponent, and the defender's log entry is checked for the challenger, the rank and the
 * reward. The log test takes fb600's stored reward and revenges, and the last test counts both
 * teams on the field.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Versus battles: an opponent found from home's 1 vs 1 panel for the search price, the two teams
    /// fought to a result whose reward the server pays and keeps in both players' logs; the log with
    /// its reward taken once and its revenge, a battle against that player; both sides' teams whole
    /// on the field.
    /// </summary>
    public class VersusBattlesTests : Play
    {
        /// <summary>
        /// Seed player ids; every one but the chosen opponent is emptied by OnlyOpponent.
        /// </summary>
        static readonly string[] seedPlayers = { "1001", "1002", "1003", "fb300", "fb400", "fb310", "fb600" };

        /// <summary>Every seed player but the one named stays out of the search (no versus team).</summary>
        void OnlyOpponent(string uid)
        {
            foreach (string other in seedPlayers.Where(p => p != uid))
                server.Player(other)["my_team"]["commanders"] = new JsonArray();
        }

        static long Number(JsonNode value)
        {
            return long.Parse((string)value);
        }

        static void FightToTheEnd()
        {
            Type("click btnAutoBattle");
            // Waits up to the 300 limit for game over, then 10 more so the result panel opens.
            Assert.True(EngineLoop.RunUntil(() => OS_GameController.instance.IsGameOver, 300f));
            Type("wait 10");
        }

        [Fact]
        public void AnOpponentFoundForItsPriceIsFoughtToAResultWhoseCoinsTheServerPaysAndLogsForBoth()
        {
            string uid = GuestAtHome();
            OnlyOpponent("1003");
            // 1003's units are emptied, leaving its versus team with commanders only.
            server.Player("1003")["my_team"]["units"] = new JsonArray();
            JsonObject record = server.Player(uid);
            long coins = Number(record["money"]["coins"]);

            Type("click btnVs", "click btnPeek");
            Assert.True(Shows("Red Hawk"));
            Assert.True(Shows("2 wins in 6 battles"));
            // The search takes 100 coins on the server before the battle.
            Assert.Equal(coins - 100, Number(record["money"]["coins"]));

            Type("click btnStart", "wait 5");
            Assert.Equal("level_game", Application.loadedLevelName);
            Assert.True(OS_GameController.instance.isVSMode);
            Assert.Equal("Red Hawk", GameObject.Find("VS HUD/profile_2p/pnlProfile/lblName").GetComponent<UILabel>().text);
            Assert.Equal("murdoch", OS_GameController.instance.commander_leader_2p.commander_id);
            FightToTheEnd();

            GameResultInfoVS result = Object.FindObjectOfType<GameVSResultPanelController>().result;
            Assert.True(result.IsVictory);
            Assert.True(Shows("VICTORY"));
            Assert.True(result.TotalCoin >= 100);
            // Coins end at the starting amount less the 100 search price plus the result's coins:
            // 1,000 less 100 plus 150 gives 1,050.
            Assert.Equal(coins - 100 + result.TotalCoin, Number(record["money"]["coins"]));
            // The battle points go into this week's vs score, found through the server's clock.
            Assert.Equal(result.vsBattlePoint, Number(server.WeekScores(record, GameServer.Clock())["vs"]));
            Assert.Equal("1003", (string)record["user_extra"]["recently_played_vs_uid"]);
            JsonObject defender = server.Player("1003");
            JsonNode log = defender["vs_battle_log"][0];
            Assert.Equal(uid, (string)log["challenger_uid"]);
            // The defender's log holds the challenger's rank with its sign flipped: a rank of 3 is
            // logged as -3.
            Assert.Equal(-result.Clear_rank, Number(log["clear_rank"]));
            Assert.Equal(50, Number(log["reward_qty"]));
            // The defender gets one new log, and its battle count goes from the 6 shown at the
            // search to 7.
            Assert.Equal(1, Number(defender["new_vs_battle_log_cnt"]));
            Assert.Equal(7, Number(defender["user"]["vs_total_battle_cnt"]));

            Type("click btnHome", "wait 5");
            CloseHomeBoxes();
            // Home now shows the challenger's own record of 1 win in 1 battle, with the same
            // opponent offered again.
            Assert.True(Shows("1 wins in 1 battles"));
            Assert.True(Shows("Red Hawk"));
            Assert.True(Shows("Battle again"));
        }

        [Fact]
        public void TheLogOpensAtHomeItsRewardIsTakenOnceAndRevengeFightsThatPlayer()
        {
            JsonObject record = SignedInAtHome("fb600", "panel vs battle log popup");
            long coins = Number(record["money"]["coins"]);
            Assert.True(Shows("Red Hawk"));
            Assert.True(Shows("Defeat"));
            // Opening the log at sign-in has cleared the count of new logs.
            Assert.Equal(0, Number(record["new_vs_battle_log_cnt"]));

            Type("click btnReward");
            Assert.True(Shows("Received"));
            Assert.Equal(coins + 50, Number(record["money"]["coins"]));
            // The taken reward's button is disabled: a second tap asks for nothing.
            Assert.False(Shows("btnReward"));
            Type("click btnReward");
            Assert.Equal(coins + 50, Number(record["money"]["coins"]));

            // Revenge loads the log's player, 1003, as the opponent.
            Type("click btnRevenge");
            Assert.True(Shows("Red Hawk"));
            Assert.Equal("1003", OS_TeamManager.instance.other.uid);
            Type("click btnStart", "wait 5");
            Assert.Equal("level_game", Application.loadedLevelName);
            Assert.Equal("1003", OS_GameController.instance.challengee.uid);
            // Quitting from pause ends the battle as a defeat, yet the revenge is recorded and
            // 1003's newest log names fb600 as challenger.
            Type("click btnPause", "click btnQuit", "click btnPositive", "wait 10");
            Assert.False(Object.FindObjectOfType<GameVSResultPanelController>().result.IsVictory);
            Assert.Equal("1003", (string)record["user_extra"]["recently_revenged_vs_uid"]);
            Assert.Equal(record["user"]["uid"].ToString(), (string)server.Player("1003")["vs_battle_log"][0]["challenger_uid"]);

            // Home's last opponent is the one revenged: no second revenge from there.
            Type("click btnHome", "wait 5");
            CloseHomeBoxes();
            Assert.True(Shows("Red Hawk"));
            Assert.False(Shows("btnRevenge"));
        }

        [Fact]
        public void TheRankingsStartWithNoOpponentFoundOpensTheVersusPanelInsteadOfABattle()
        {
            GuestAtHome();
            Type("click btnPvpRanking", "click btnStart", "wait 3");
            // With no opponent found, start keeps the player at home and opens the versus panel.
            Assert.Equal("home", Application.loadedLevelName);
            Assert.True(Shows("Find opponent"));
            Assert.Null(OS_TeamManager.instance.other);
        }

        [Fact]
        public void BothTeamsTakeTheFieldWholeTheSecondCommanderAndTheOpponentsUnitsToo()
        {
            GuestAtHome();
            OnlyOpponent("1001");
            // Adding the stock's second cell puts a second commander into the team.
            Type("click btnVs", "click UI Root/Anchor/panel vs battle(Clone)/pnlMessageBox/stock/grid/cell team stock(Clone)_02/panelUnlocked/btnAdd");
            Assert.Equal(2, OS_TeamManager.instance.my_team.commanders.Count);
            Type("click btnStart");
            // The teams as they take the field, before the fight thins them.
            Assert.True(EngineLoop.RunUntil(() => OS_GameController.instance != null && OS_GameController.instance.challengee != null
                && OS_GameController.instance.challengee.unit_total > 0, 20f));

            OS_Commander[] mine = OS_GameController.instance.alliesContainer.GetComponentsInChildren<OS_Commander>();
            // The ids are sorted, so the order in which commanders spawn does not matter.
            Assert.Equal(new[] { "murdoch", "rhodes" }, mine.Select(c => c.commander_id).OrderBy(id => id));
            OS_Commander member = mine.Single(c => c.commander_id == "rhodes");
            // The second commander fights under AI as a team member led by the 1p leader.
            Assert.Equal(OS_Commander.CONTROL_MODE.ai_team_member, member.control_mode);
            Assert.Equal(OS_GameController.instance.commander_leader_1p, member.leader);

            // Enemy followers that are not commanders are the opponent's units: all 5 must be
            // alive, marked vs, and on the enemy layer.
            OS_Follower[] theirs = OS_ForcesController.instance.enemiesLifeMovers.OfType<OS_Follower>().Where(f => !(f is OS_Commander)).ToArray();
            Assert.Equal(5, theirs.Length);
            Assert.All(theirs, unit => Assert.True(unit.life > 0 && unit.vs_unit && unit.gameObject.layer == LayerMask.NameToLayer("ENEMY_FORCES")));
        }
    }
}
