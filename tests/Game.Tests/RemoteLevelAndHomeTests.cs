/*
 * These tests check how the game sets up its remote level and what the home top bar shows from the
 * server. Level loads go through RemoteLevelLoadManager: a version is taken from the server if it
 * answers, otherwise from its cache, then from the last good level, then from the built-in file.
 * One test breaks the built-in file on purpose, which sends the game back to the splash. Another
 * test edits the server record and then restarts, so home reads it again. The last test makes the
 * splash's managers by hand and walks the start scene's EULA and sign-in.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs after signing in: the remote game config with its checksum, caches and fallbacks, the
    /// home screen's top bar from the server, and the start scene's EULA and Kakao sign-in.
    /// </summary>
    public class RemoteLevelAndHomeTests : Play
    {
        /// <summary>The persistent managers, as the splash makes them.</summary>
        static void Managers()
        {
            // The four System prefabs are made and given their plain names without "(Clone)", as
            // the splash does. Two frames let their Awake and Start run.
            foreach (string prefab in new[] { "GameProgressManager", "RemoteLevelLoadManager", "GameData", "Managers" })
                UnityEngine.Object.Instantiate(Resources.Load("System/" + prefab)).name = prefab;
            EngineLoop.RunFrames(2);
        }

        /// <summary>Asks for the level of a data version and clicks the server's error box away.</summary>
        static void LoadLevel(string dataVer)
        {
            // The flag is cleared first, so the checks after the call only see this load's result.
            RemoteLevelLoadManager.instance.isLevelSetup = false;
            RemoteLevelLoadManager.instance.StartCoroutine(RemoteLevelLoadManager.instance.coIXVOVAN_getRemoteLevel(dataVer));
            // The wait lets the request finish, and btnPositive closes the error box that the
            // failing server raises.
            Type("wait 1", "click btnPositive");
        }

        static bool Cached(string dataVer)
        {
            // A level counts as cached when a non-empty string is stored under the prefix plus its
            // version.
            return SecuredPlayerPrefs.GetString("K_DF_REMOTE_LEVEL_CACHE_" + dataVer, string.Empty).Length > 0;
        }

        [Fact]
        public void TheLevelComesFromTheServerThenItsCacheThenTheLastGoodOneThenTheBuiltInFile()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            // The first load takes version 1 from the server and caches it, and the level sets the
            // spin price to 10.
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);
            Assert.Equal("1", RemoteLevelLoadManager.instance.dataVer);
            Assert.True(Cached("1"));
            Assert.Equal(10, GameProgressManager.GetInstance().spinPrice);

            server.LevelUnavailable = true;
            // With the server failing, version 1 still sets up from its own cache.
            LoadLevel("1");
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);

            // Version 2 has no cache entry and the server still fails, yet setup ends at version 2
            // and stores a cache entry for it.
            LoadLevel("2");
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);
            Assert.Equal("2", RemoteLevelLoadManager.instance.dataVer);
            Assert.True(Cached("2"));

            // A new data folder, as on another device, leaves only the built-in file for version
            // 3, and that load stores no cache entry.
            Application.persistentDataPath = Path.Combine(Application.persistentDataPath, "another device");
            LoadLevel("3");
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);
            Assert.False(Cached("3"));
        }

        [Fact]
        public void WithNoValidLevelTheTitleGoesBackToTheSplashToStartAgain()
        {
            PastTheTutorial();
            server.LevelUnavailable = true;
            // The whole Resources tree is copied, then DefaultLevel/level.txt is replaced with a
            // level whose validation_key does not match, so no source validates.
            string resources = EngineLoop.ResourcesFolder, scenes = EngineLoop.ScenesFolder;
            string broken = Path.Combine(Application.persistentDataPath, "Resources");
            foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(broken, Path.GetRelativePath(resources, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            File.WriteAllText(Path.Combine(broken, "DefaultLevel", "level.txt"), "{\"level\": {\"ver\": \"1\"}, \"validation_key\": \"x\"}");
            EngineLoop.ResourcesFolder = broken;
            EngineLoop.ScenesFolder = scenes;
            try
            {
                Program.Launch();
                Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 1");
                // The sign-in stops at the server's 503 box.
                Assert.True(Shows("Server error (503)"));
                Type("click btnPositive", "wait 2");
            }
            finally
            {
                // The original resources folder is put back even if the launch fails, so later
                // tests load the real files.
                EngineLoop.ResourcesFolder = resources;
            }
            // After the error, the title sends the game back to the splash with no level set up.
            Assert.Equal(GameUtil.getSplashSceneName(), Application.loadedLevelName);
            Assert.False(RemoteLevelLoadManager.instance.isLevelSetup);

            // The game starts again from the splash with fresh managers, and the server's level.
            server.LevelUnavailable = false;
            Type("wait 8");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.True(RemoteLevelLoadManager.instance.isLevelSetup);
        }

        [Fact]
        public void TheHomeTopBarShowsTheMoneyAndTicketsThatTheServerHolds()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            var user = server.Player(OS_LoginManager.instance.activeSession.uid);
            // The record holds these values as strings. Home only shows them after the restart
            // reads the record again.
            user["money"]["coins"] = "2345";
            user["money"]["bills"] = "67";
            user["user"]["tickets"] = "3";

            Restart();
            Type("wait 5");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.True(Shows("2,345"));
            Assert.True(Shows("67"));
            Assert.True(Shows("3"));
        }

        [Fact]
        public void TheStartSceneKeepsOutWhoRefusesTheEulaAndSignsInWithKakaoWhoAgrees()
        {
            PastTheTutorial();
            StandInSettings.SignInUserId = "k300";
            Managers();
            // The check-notice response is fetched as the splash would, and its eula table is
            // handed to EULAstatManager before the start scene loads.
            WWW notice = new WWW(BRANELORServerUtil.instance.getURL_check_notice());
            EngineLoop.RunUntil(() => notice.isDone, 5);
            EULAstatManager.eula = (DorroRix.MiniJSON.jsonDecode(notice.text) as Hashtable)["eula"] as Hashtable;

            Application.LoadLevel("start");
            // Refusing the EULA returns to the splash and leaves it not agreed.
            Type("wait 3", "click btnNegative", "wait 2");
            Assert.Equal(GameUtil.getSplashSceneName(), Application.loadedLevelName);
            Assert.False(EULAstatManager.isEulaAgreed());

            Application.LoadLevel("start");
            Type("wait 3", "click chkAgreed1", "click chkAgreed2", "wait 1");
            Assert.True(EULAstatManager.isEulaAgreed());
            Assert.Equal("k300", KakaoManager.instance.localuser["user_id"]);
        }
    }
}
