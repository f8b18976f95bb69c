/*
 * Plays the story stage end to end from home, then tests single battle rules inside a running
 * stage. Stage flows go through StartStage and BackHome, and battles run until OS_GameController
 * reports game over. Results are checked against the player's record on the test server, whose
 * fields are strings read with Number. The rule tests spawn bullets, units and a dummy enemy
 * directly and check life, pickups and coins. The last test uses a local HTTP listener to check
 * that BRANELORServerUtil sends a failed request again.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the story stage: its start from the stage select for a ticket, the battle fought to a
    /// clear or to a failure, and the result with its reward; then the rules they rest on: bullets,
    /// damage and pickups, the skills' side, a failed request sent again.
    /// </summary>
    public class StoryStageTests : Play
    {
        /// <summary>The game started again, the server's record read anew at home.</summary>
        static void BackHome()
        {
            // Restarting makes the game read the server record again, so edits made to the record
            // take effect.
            Restart();
            Type("wait 5");
            CloseHomeBoxes();
        }

        /// <summary>From home: the stage select, the stage's cell, its start, the team's start.</summary>
        static void StartStage(string cell)
        {
            // The final wait gives the level load time to finish.
            Type("click btnGameReady", "click " + cell, "click btnStageStart", "click btnStart", "wait 3");
        }

        static bool Fought()
        {
            // Steps the engine until the game is over, for at most 120 seconds, and returns
            // whether the battle ended within that time.
            return EngineLoop.RunUntil(() => OS_GameController.instance.IsGameOver, 120f);
        }

        static long Number(JsonNode value)
        {
            // Server fields are stored as strings, so a value that is not a number throws here.
            return long.Parse((string)value);
        }

        static string Label(string name)
        {
            // Finds the label by scene path; it throws if the object is missing.
            return GameObject.Find(name).GetComponent<UILabel>().text;
        }

        [Fact]
        public void AnOpenStageStartsForOneTicketAndWithoutATicketTheGameSaysSo()
        {
            string uid = GuestAtHome();
            Type("click btnGameReady", "click stage_00", "click btnStageStart");
            // The click is made directly and one second is stepped, so the ticket count can be
            // read while the scene is changing.
            Program.Click(GameObject.Find("btnStart"));
            EngineLoop.RunFor(1f);
            // A guest's first start leaves 4 tickets, one spent, and the server agrees below.
            Assert.Equal("4", Label("Tickets"));
            SceneLoadingEffector loading = null;
            // Waits up to 3 seconds for the loading effector to appear with its notice filled in,
            // which is expected to be a tip.
            Assert.True(EngineLoop.RunUntil(() => (loading = Object.FindObjectOfType<SceneLoadingEffector>()) != null && loading.lblTextLoadingNotice.text.Length > 0, 3f));
            Assert.StartsWith("Tip:", loading.lblTextLoadingNotice.text);

            Type("wait 3");
            Assert.Equal("level_game", Application.loadedLevelName);
            Assert.Equal("Stage 1-1", OS_LevelResourceManager.instance.activeLevelInfo.LevelName);
            Assert.Equal(4, Number(server.Player(uid)["user"]["tickets"]));
            Assert.True(OS_ForcesController.instance.commander != null);

            // Emptying the tickets on the server and restarting makes the game read 0, so starting
            // shows the message, stays home and spends nothing.
            server.Player(uid)["user"]["tickets"] = "0";
            BackHome();
            Type("click btnGameReady", "click btnStageStart", "click btnStart");
            Assert.True(Shows("No ticket left"));
            Type("wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.Equal(0, Number(server.Player(uid)["user"]["tickets"]));
        }

        [Fact]
        public void AutoBattleDeploysTheUnitsAndClearsTheStageByBeatingItsEnemies()
        {
            GuestAtHome();
            Type("click btnGameReady", "click stage_00", "click btnStageStart", "click btnStart");
            // The blind shows the stage's name, then opens, and Auto can be used.
            Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "level_game" && Label("lblLevelName") == "Stage 1-1", 10f));
            Assert.True(EngineLoop.RunUntil(() => Label("lblLevelName") == "", 10f));
            Type("click btnAutoBattle");

            Assert.True(Fought());
            Assert.True(OS_GameController.instance.isStageCleared());
            // More than one ally means units were deployed beside the commander.
            Assert.True(OS_ForcesController.instance.alliesCount() > 1);
            Assert.True(OS_GameAchievementManager.instance.RoundKillCount > 0);
            Type("wait 5");
            Assert.True(Shows("MISSION COMPLETE"));

            // The next battle starts with every unit in stock again.
            Type("click btnHome", "wait 5");
            CloseHomeBoxes();
            StartStage("stage_00");
            // The spawn button's count is back to 0 of 5.
            Assert.Equal("0[FFFF00]/5", Label("btnSpawn_1/lblCnt"));
        }

        [Fact]
        public void ACommanderLeftAloneFallsAndTheStageFailsThenRetryStartsItAgain()
        {
            string uid = GuestAtHome();
            // A clear log for level_01 opens stage_01, which is level_02 named Stage 1-2; BackHome
            // lets the game read the log.
            server.Player(uid)["stage_clear_log"] = new JsonArray(new JsonObject
            {
                ["area_id"] = "area_01", ["level_id"] = "level_01", ["best_score"] = "50", ["clear_cnt"] = "1", ["clear_rank"] = "2",
            });
            BackHome();
            StartStage("stage_01");
            Assert.Equal("Stage 1-2", OS_LevelResourceManager.instance.activeLevelInfo.LevelName);

            // Auto is not used here, so the commander fights alone until it falls.
            Assert.True(Fought());
            Assert.True(OS_ForcesController.instance.commander == null);
            Assert.False(OS_GameController.instance.isStageCleared());
            Type("wait 5");
            Assert.True(Shows("MISSION FAILED"));
            JsonNode log = server.Player(uid)["stage_clear_log"].AsArray().Single(l => (string)l["level_id"] == "level_02");
            // A failed stage is logged with clear_rank -1.
            Assert.Equal(-1, Number(log["clear_rank"]));

            Type("click btnRetry", "wait 3");
            // The start above and the retry each take one ticket, which leaves 3.
            Assert.Equal(3, Number(server.Player(uid)["user"]["tickets"]));
            Assert.Equal("Stage 1-2", OS_LevelResourceManager.instance.activeLevelInfo.LevelName);
            Assert.False(OS_GameController.instance.IsGameOver);
            Assert.True(OS_ForcesController.instance.commander != null);
        }

        [Fact]
        public void AClearPaysItsRewardOnTheServerOpensTheNextStageAndHomeShowsTheMoney()
        {
            string uid = GuestAtHome();
            // record is the server's live node, so it is read again after the battle without
            // fetching the player.
            JsonObject record = server.Player(uid);
            long coins = Number(record["money"]["coins"]);
            StartStage("stage_00");
            Type("click btnAutoBattle");
            Assert.True(Fought());
            // The wait lets the result panel finish and the reward reach the server.
            Type("wait 10");

            GameResultInfo result = Object.FindObjectOfType<GameResultPanelController>().result;
            Assert.InRange(result.ClearRank, 0, 3);
            Assert.Equal((int)OS_GameAchievementManager.instance.getScore(), result.BaseScore.Hidden());
            Assert.Equal((int)OS_GameAchievementManager.instance.getCoin(), result.BaseCoin.Hidden());
            // The server adds TotalCoin to the coins held before; the new guest's reputation and
            // commander exp are expected to start at zero, so both equal TotalLevelScore.
            Assert.Equal(coins + result.TotalCoin, Number(record["money"]["coins"]));
            Assert.Equal(result.TotalLevelScore, Number(record["user"]["reputation_score"]));
            Assert.Equal(result.TotalLevelScore, Number(record["inventories"]["commanders"][0]["exp"]));
            JsonNode log = record["stage_clear_log"].AsArray().Single();
            Assert.Equal(result.ClearRank, Number(log["clear_rank"]));
            Assert.Equal(result.TotalScore, Number(log["best_score"]));
            Assert.True(Shows(result.TotalCoin.ToString(AppConfig.kScoreFormat)));

            Type("click btnHome", "wait 5");
            CloseHomeBoxes();
            Assert.Equal("home", Application.loadedLevelName);
            Assert.Equal((coins + result.TotalCoin).ToString(AppConfig.kScoreFormat), Label("Coins"));
            Assert.True(Shows("Stage 1-1"));
            // Clearing level_01 unlocks only the next level.
            Assert.True(OS_LevelResourceManager.instance.getLevelInfo("level_02").unlocked);
            Assert.False(OS_LevelResourceManager.instance.getLevelInfo("level_03").unlocked);
        }

        /// <summary>A bullet fired from a step to the commander's left, flying right at it.</summary>
        static void Shoot(string bullet, OS_LifeMover at)
        {
            Object.Instantiate(Resources.Load(bullet), at.transform.position - Vector3.right, Quaternion.identity);
            // Half a second is given for the bullet to reach the target.
            EngineLoop.RunFor(0.5f);
        }

        [Fact]
        public void ABulletHurtsOnlyTheSideItIsFiredAtByItsDamageTableAndAKillDropsACoinForTheCommander()
        {
            GuestAtHome();
            StartStage("stage_00");
            OS_Commander commander = OS_ForcesController.instance.commander;
            float life = commander.life;

            // The commander's own bullet leaves its life unchanged.
            Shoot("Bullets/commander_bullet", commander);
            Assert.Equal(life, commander.life);
            Shoot("Bullets/enemy_minigun_bullet", commander);
            // The same minigun bullet does 8 to the commander and 4 to a bulldog, so the damage
            // depends on the target.
            Assert.Equal(life - 8, commander.life);

            OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.bulldog);
            EngineLoop.RunFrames(2);
            OS_LifeMover bulldog = OS_ForcesController.instance.Allies.Last();
            Shoot("Bullets/enemy_minigun_bullet", bulldog);
            Assert.Equal(bulldog.maxLife - 4, bulldog.life);

            // Only coins can drop, so the kill below leaves a coin.
            foreach (PickeUpInfo pickup in OS_PickupManager.instance.pickups)
                pickup.genRate = pickup.key == "coin" ? 1 : 0;
            // The dummy enemy gives doEnemySpawn a unit level and a position three units to the
            // right of the commander.
            OS_DummyEnemy dummy = new GameObject("dummy").AddComponent<OS_DummyEnemy>();
            dummy.unitLevel = new OS_UnitLevel();
            dummy.transform.position = commander.transform.position + Vector3.right * 3;
            OS_LifeMover enemy = OS_SpawnManager.instance.doEnemySpawn(OS_LifeMover.ENEMY_UNIT_TYPE.enemy_marine, dummy).GetComponent<OS_LifeMover>();
            EngineLoop.RunFrames(2);
            Vector3 fell = enemy.transform.position;
            enemy.forceKill();
            EngineLoop.RunFrames(2);
            Transform coin = OS_GameController.instance.pickupContainer.GetChild(0);
            // The coin drops where the enemy fell.
            Assert.Equal(fell, coin.position);

            // Putting the coin on the commander collects it, so the stage's coins reach 3 and the
            // coin is deactivated.
            coin.position = commander.transform.position;
            EngineLoop.RunFrames(2);
            Assert.Equal(3f, OS_GameAchievementManager.instance.getCoin());
            Assert.False(coin.gameObject.activeSelf);
        }

        [Fact]
        public void TheEmpSkillHitsTheEnemysMachinesAndSparesThePlayers()
        {
            GuestAtHome();
            StartStage("stage_00");
            OS_Commander commander = OS_ForcesController.instance.commander;
            OS_SpawnManager.instance.doAllySpawn(OS_LifeMover.UNIT_TYPE.bulldog);
            OS_DummyEnemy dummy = new GameObject("dummy").AddComponent<OS_DummyEnemy>();
            dummy.unitLevel = new OS_UnitLevel();
            dummy.transform.position = commander.transform.position + new Vector3(0, 3, 0);
            OS_LifeMover tank = OS_SpawnManager.instance.doEnemySpawn(OS_LifeMover.ENEMY_UNIT_TYPE.enemy_small_tank, dummy).GetComponent<OS_LifeMover>();
            EngineLoop.RunFrames(2);
            OS_LifeMover bulldog = OS_ForcesController.instance.Allies.Last();

            // The skill button is built from its prefab, set to EMP and added to the skill chain
            // before it is clicked.
            DorroRix.UISkillBtn emp = ((GameObject)Object.Instantiate(Resources.Load("UI/btn skill"))).GetComponent<DorroRix.UISkillBtn>();
            emp.setSkill(OSSkillDB.SKILL_TYPE.emp_C1);
            DorroRix.UISkillGroup.instance.tryAddingToChain(null, emp);
            float tankLife = tank.life, bulldogLife = bulldog.life;
            Program.Click(emp.gameObject);

            // EMP takes 10% of the tank's max life, compared to 3 decimals, and leaves the
            // player's bulldog untouched.
            Assert.Equal(tankLife - tank.maxLife * 0.1f, tank.life, 3);
            Assert.Equal(bulldogLife, bulldog.life);
        }

        [Fact]
        public void ARequestThatFailsIsSentAgain()
        {
            Make<OSTimeManager>();
            Make<RemoteLevelLoadManager>();
            BRANELORServerUtil util = Make<BRANELORServerUtil>();
            // Binding port 0 gets a free port, which is released and then used for the HTTP
            // listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            int hits = 0;
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // The first request fails with a server error, the others get an empty answer.
                Thread serve = new Thread(() =>
                {
                    // The handler runs on a background thread and ends when disposing the listener
                    // makes GetContext throw.
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            // The counter is incremented atomically because it is written on this
                            // thread and read by the test thread.
                            context.Response.StatusCode = Interlocked.Increment(ref hits) == 1 ? 500 : 200;
                            byte[] body = Encoding.UTF8.GetBytes("{}");
                            context.Response.OutputStream.Write(body, 0, body.Length);
                            context.Response.Close();
                        }
                    }
                    catch (HttpListenerException)
                    {
                    }
                }) { IsBackground = true };
                serve.Start();

                MCSWWW www = new MCSWWW("http://127.0.0.1:" + port + "/ping.php");
                util.StartCoroutine(util.coRequestWWW(www));
                EngineLoop.RunUntil(() => www.wwwStatus != MCSWWW.WWW_STATUS.requesting, 15f);

                // ok after exactly two hits means one failed request and one request sent again.
                Assert.Equal(MCSWWW.WWW_STATUS.ok, www.wwwStatus);
                Assert.Equal(2, hits);
            }
        }
    }
}
