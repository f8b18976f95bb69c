using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The survival and run modes started from home: survival's waves until the player falls, the
    /// run's chunks and squads until the commander falls, their results, the scores the server
    /// keeps for the week's rankings, and the run's groups bringing only the squads picked for them.
    /// </summary>
    public class SurvivalAndRunTests : Play
    {
        /// <summary>
        /// The team box's start button, named by its full path under UI Root rather than by its
        /// bare name.
        /// </summary>
        const string TeamStart = "click UI Root/Anchor/panel mission teams main(Clone)/pnlMessageBox/btnStart";

        /// <summary>
        /// The server record keeps numbers as JSON strings, so the node is cast to string and
        /// parsed. A missing field gives null, and long.Parse throws on it.
        /// </summary>
        static long Number(JsonNode value)
        {
            return long.Parse((string)value);
        }

        /// <summary>
        /// Runs frames until the game is over, with a limit of 600. False means the limit was
        /// reached first.
        /// </summary>
        static bool Fought()
        {
            return EngineLoop.RunUntil(() => OS_GameController.instance.IsGameOver, 600f);
        }

        [Fact]
        public void SurvivalWavesComeUntilThePlayerFallsAndTheResultAndTheServerKeepTheScoreThenRetryPlaysAgain()
        {
            string uid = GuestAtHome();
            JsonObject record = server.Player(uid);
            // Read before the fight, so that the server's coins afterwards can be checked as this
            // amount plus the result's TotalCoin.
            long coins = Number(record["money"]["coins"]);
            Type("click btnSurvival", "click btnStart", TeamStart, "wait 3", "click btnAutoBattle");
            OS_SurvivalController survival = OS_SurvivalController.instance;
            Assert.Equal("level_game", Application.loadedLevelName);

            Assert.True(Fought());
            Assert.True(OS_ForcesController.instance.commander == null);
            Assert.True(survival.waveIndex >= 2);
            Assert.True(survival.killCnt > 0);
            Type("wait 5");
            Assert.True(Shows("Survival result"));
            GameResultInfoSurvival result = Object.FindObjectOfType<GameSurvivalResultPanelController>().result;
            // Units still fighting may add kills after the result is taken.
            Assert.InRange(result.KillCnt, 1, (int)survival.killCnt);
            // The achievement manager's float score, truncated to int, must equal the result's
            // base score.
            Assert.Equal((int)OS_GameAchievementManager.instance.getScore(), result.BaseScore.Hidden());
            Assert.True(Shows(result.TotalScore.ToString(AppConfig.kScoreFormat)));
            Assert.Equal(result.TotalScore, Number(record["scores"]["survival"]));
            Assert.Equal(result.KillCnt, Number(record["scores"]["survival_kill_cnt"]));
            Assert.Equal(coins + result.TotalCoin, Number(record["money"]["coins"]));

            Type("click btnRetry", "wait 3");
            Assert.Equal(3, Number(record["user"]["tickets"]));
            Assert.False(OS_GameController.instance.IsGameOver);
            Assert.True(OS_ForcesController.instance.commander != null);
            // Retry builds a new survival controller, so the old reference is kept to prove the
            // new one starts again at wave 0.
            Assert.NotSame(survival, OS_SurvivalController.instance);
            Assert.Equal(0, OS_SurvivalController.instance.waveIndex);
        }

        [Fact]
        public void ARunGoesOnChunkByChunkWithDistanceAndScoreGrowingAndTheRankingShowsItsResult()
        {
            JsonObject record = SignedInAtHome("fb9301");
            Type("click btnRun", "click btnStart", TeamStart, "wait 3");
            Assert.Equal("level_game_run", Application.loadedLevelName);
            Type("click btnAutoBattle");
            OS_RunController run = OS_RunController.instance;

            float distance = 0f, score = 0f;
            int chunks = run.chunks.Count;
            // Every 5 seconds, distance, chunk count and score may only grow. The 900 limit on
            // Time.time stops the loop if the commander never falls.
            while (!OS_GameController.instance.IsGameOver && Time.time < 900f)
            {
                EngineLoop.RunFor(5f);
                Assert.True(run.getDistance() >= distance && run.chunks.Count >= chunks && OS_GameAchievementManager.instance.getScore() >= score);
                distance = run.getDistance();
                score = OS_GameAchievementManager.instance.getScore();
                chunks = run.chunks.Count;
            }
            Assert.True(OS_GameController.instance.IsGameOver);
            Assert.True(OS_ForcesController.instance.commander == null);
            // For example, with a chunkLength of 100 the run must have covered at least 200 and
            // loaded at least 3 chunks.
            Assert.True(chunks >= 3 && distance >= 2 * run.chunkLength && score > 0);
            Type("wait 5");
            GameResultInfoRun result = Object.FindObjectOfType<GameRunResultPanelController>().result;
            Assert.Equal(distance, result.Distance);
            Assert.InRange(result.KillCnt, 0, (int)run.killCnt);
            Assert.Equal((int)score, result.BaseScore.Hidden());
            // "#,0" rounds and groups thousands, so in an English culture a distance of 1234.6
            // shows as "1,235m".
            Assert.True(Shows(string.Format("{0:#,0}m", distance)));
            Assert.True(Shows(result.TotalScore.ToString(AppConfig.kScoreFormat)));
            Assert.Equal(result.TotalScore, Number(record["scores"]["run"]));
            Assert.Equal(result.KillCnt, Number(record["scores"]["run_kill_cnt"]));
            Assert.Equal((int)distance, Number(record["scores"]["run_distance"]));

            Type("click btnHome", "wait 5");
            CloseHomeBoxes();
            Type("click btnRun");
            Assert.True(Shows(result.TotalScore.ToString(AppConfig.kScoreFormat)));
            // The ranking row truncates instead: 1234.6 shows as "[FFFF00]1234[-]m", the number
            // wrapped in colour tags.
            Assert.True(Shows("[FFFF00]" + (int)distance + "[-]m"));
        }

        [Fact]
        public void ARunGroupBringsOnlyTheSquadsPickedForIt()
        {
            GuestAtHome();
            Type("click btnRun", "click btnStart", TeamStart, "wait 3");
            OS_RunController run = OS_RunController.instance;
            OS_DummyEnemyGroupRun group = new GameObject("group").AddComponent<OS_DummyEnemyGroupRun>();
            // Kept disabled and placed 50 along x; the test calls spawn on it itself.
            group.enabled = false;
            group.transform.position = new Vector3(50f, 0f, 0f);

            run.spawn(group);
            // Read right after spawn, before any frame runs, so it counts only the squads picked
            // for this group.
            int picked = run.squadToGen.Sum(s => s.members.Count);
            EngineLoop.RunFrames(15);

            // An enemy within 3 units of the group (squared distance under 9) counts as spawned by
            // it.
            int spawned = OS_ForcesController.instance.Enemies.Count(e => (e.transform.position - group.transform.position).sqrMagnitude < 9f);
            Assert.Equal(picked, spawned);
            // The picked squads must be fewer than all the run's squads together.
            Assert.True(spawned < run.squads.Sum(s => s.members.Count));

            // With fewer than ten waves, spawns past the last wave go back to the first.
            run.wavesInfo.RemoveRange(3, run.wavesInfo.Count - 3);
            // Sixteen spawns with only 3 waves left must wrap, keeping the wave index from 0 to 2.
            for (int i = 0; i < 16; i++)
                run.spawn(group);
            Assert.InRange(run.waveIndex, 0, 2);
        }
    }
}
