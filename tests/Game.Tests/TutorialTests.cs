using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tutorial: a first start plays its intro, its coached battle and its outro to the title,
    /// and the settings' reset brings it back; then the rule it rests on: the tutorial scene makes
    /// the game data itself, so its preset team is there on a first start and again after a
    /// restart from the pause menu, whose quit skips to the title.
    /// </summary>
    public class TutorialTests : Play
    {
        /// <summary>Clicks the button as long as a box shows it.</summary>
        static void ClickWhileShown(string button)
        {
            for (int i = 0; i < 20 && GameObject.Find(button) != null; i++)
                Type("click " + button);
        }

        static void AssertThePresetTeam()
        {
            Assert.Equal("level_game_tutorial", Application.loadedLevelName);
            Assert.Equal("tutorial_murdoch", OS_PlayerData.instance.primaryCommanderInventoryId);
            Assert.Single(OS_PlayerData.instance.inventoryCommanders);
            Assert.Equal(4, OS_PlayerData.instance.getUnit("minigun").unit_count);
        }

        [Fact]
        public void AFirstStartPlaysTheCoachedTutorialToTheTitleAndTheSettingsResetBringsItBack()
        {
            Program.Launch();
            Type("wait 5", "click btnEnglish");
            AssertThePresetTeam();

            Type("wait 12", "click btnRecord");
            Assert.True(Shows("Commander, enemies ahead! Tap the field to lead your troops, or turn on Auto Battle to advance on your own. Your troops fire at every enemy in range."));
            Assert.True(OS_ForcesController.instance.alliesCount() > 1); // the intro has sent its units
            Assert.False(OS_SpawnManager.instance.CanSpawn);
            Type("click btnOk");
            Assert.True(Shows("Call in units here"));
            Assert.True(OS_SpawnManager.instance.CanSpawn);
            Type("click btnOk");
            Assert.True(Shows("Your skills"));
            Type("click btnOk");
            Assert.True(Shows("Pause: restart or quit the tutorial"));
            Type("click btnOk", "click btnAutoBattle");

            Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Panel z Comm Oper (middle)(Clone)") != null, 120f));
            Assert.Equal(0, OS_ForcesController.instance.enemiesCount());
            Assert.False(OS_GameController.instance.IsGameOver); // no stage result in the tutorial
            Assert.True(Shows("Commander, the enemy is regrouping."));
            ClickWhileShown("btnNext");
            Type("wait 8");
            Assert.Equal("title", Application.loadedLevelName);
            Assert.False(OS_GameUtil.shouldStartTutorial());
            Assert.Equal(1, BRANELORServerRewardRequestManager.instance.totalShareCnt.val); // the outro shared the recording

            Type("click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            CloseHomeBoxes();
            Assert.Equal("home", Application.loadedLevelName);
            Assert.NotEqual("tutorial_murdoch", OS_PlayerData.instance.primaryCommanderInventoryId);
            Type("click btnSettings", "click btnTutorialReset", "click btnPositive", "wait 6");
            AssertThePresetTeam();
        }

        [Fact]
        public void ARestartFromThePauseMenuMakesFreshGameDataWithThePresetAndQuitSkipsToTheTitle()
        {
            Program.Launch();
            Type("wait 5", "click btnEnglish", "wait 3");
            OS_PlayerData first = OS_PlayerData.instance;
            first.primaryCommanderInventoryId = "changed";

            Type("click btnPause", "click btnRestartTutorial", "click btnPositive", "wait 2");
            Assert.NotSame(first, OS_PlayerData.instance);
            Assert.True(first == null);
            AssertThePresetTeam();
            Assert.Equal(1f, Time.timeScale);

            Type("click btnPause", "click btnQuitTutorial", "click btnNegative");
            Assert.Equal("level_game_tutorial", Application.loadedLevelName);
            Type("click btnQuitTutorial", "click btnPositive", "wait 2");
            Assert.Equal("title", Application.loadedLevelName);
            Assert.True(OS_TutorialController.instance == null);

            Restart();
            Type("wait 5");
            Assert.Equal("title", Application.loadedLevelName);
        }
    }
}
