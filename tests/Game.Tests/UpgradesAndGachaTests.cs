/*
 * Plays the units and commanders windows and the gacha panels by clicking along UI paths, then
 * checks three things: the device's money through the coin and bill getters, the cells' labels,
 * and the server record's fields, which hold numbers as strings. Home signs in as fb400 with the
 * supply box left open, so most tests first click btnNegative to close it before another window
 * opens. Refusals are made by editing the server record directly, which leaves the device and
 * server counts apart and leads to the error message box. The stage clear test sets a game id and
 * level itself and opens the reward pick twice.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the units and commanders windows (upgrades, timed upgrades, unlocks) and of the
    /// gachas (the commander pick, the free supply box, the stage clear reward), played as seed.json's
    /// fb400: level 2, 2,000 coins, 30 gold bars and one commander coupon.
    /// </summary>
    public class UpgradesAndGachaTests : Play
    {
        /// <summary>
        /// Path prefixes of the windows; Cells is followed by a bracketed index to choose a list
        /// cell.
        /// </summary>
        const string Units = "UI Root/Anchor/player_prop_window_units(Clone)/pnlMessageBox/";
        const string Cells = Units + "list/grid/player_prop_window_cell_units(Clone)";
        const string Commanders = "UI Root/Anchor/player_prop_window_chars(Clone)/pnlMessageBox/";
        const string Gacha = "UI Root/Anchor/panel gacha commander(Clone)/pnlMessageBox/";
        const string SmallBox = "UI Root/Anchor/panel small message box(Clone)/pnlMessageBox/";

        /// <summary>fb400 at home with the boxes of the first open closed; the free supply box, the last, is left open.</summary>
        JsonObject Home()
        {
            return SignedInAtHome("fb400", "panel supply box");
        }

        /// <summary>
        /// Coins() and Bills() read money as the device holds it; Bills() counts the gold bars.
        /// </summary>
        static int Coins() => LanteZoManager.instance.getCoinsInPossesion();
        static int Bills() => LanteZoManager.instance.getBillsInPossesion();

        static BRANELORUnitPropWindowCell UnitCell(string unitId)
        {
            // Returns the first cell whose unit id matches; First throws if the window shows none,
            // which fails the test.
            return UnityEngine.Object.FindObjectsOfType<BRANELORUnitPropWindowCell>().First(c => c.db.unit_id == unitId);
        }

        static BRANELORPlayerPropWindowCell CommanderCell(string inventoryId)
        {
            // Cells without a commander are skipped before the inventory id is compared.
            return UnityEngine.Object.FindObjectsOfType<BRANELORPlayerPropWindowCell>().First(c => c.pd_commander != null && c.pd_commander.inventory_id == inventoryId);
        }

        [Fact]
        public void AUnitUpgradeRaisesItsLevelOnceDoneAndALockedUnitUnlocksForItsPrice()
        {
            JsonObject record = Home();
            // Cells[1] is marine; buying its attack upgrade costs 200 coins, taking 2,000 to
            // 1,800, and the level stays 0 while the upgrade runs.
            Type("click btnNegative", "click btnUnits", "click " + Cells + "[1]", "click " + Units + "info/pnlUpgrade/upgrade_attack_power/btnBuy");
            Assert.Equal(1800, Coins());
            Assert.Equal("0", UnitCell("marine").lblAttackPower.text);
            Assert.True(UnitCell("marine").upgradingIndicator_attackpower.activeInHierarchy);

            // Completing at once costs 2 gold bars (30 to 28) and raises the level to +1 on the
            // device and on the server.
            Type("click " + Units + "info/pnlUpgrade/upgrade_attack_power/btnComplete");
            Assert.Equal(28, Bills());
            Assert.Equal("+1", UnitCell("marine").lblAttackPower.text);
            Assert.False(UnitCell("marine").upgradingIndicator_attackpower.activeInHierarchy);
            Assert.Equal("1", (string)record["inventories"]["units"][0]["level_attack_power"]);

            // Mistral is locked at level 2 and unlocks for 15 gold bars; sniper's 20 are too many now.
            Type("click " + Cells + "[3]", "click btnUnlock");
            // The unlock takes 15 gold bars, leaving 13 of 28.
            Assert.Equal(13, Bills());
            Assert.True(Shows("You have no Mistral yet."));
            // Sniper's 20 is more than the 13 held, so the unlock is refused and the server keeps
            // 13 bars and no sniper.
            Type("click " + Cells + "[4]", "click btnUnlock");
            Assert.True(Shows("Not enough gold bars"));
            Assert.Equal("13", (string)record["money"]["bills"]);
            Assert.DoesNotContain(record["inventories"]["units"].AsArray(), u => (string)u["unit_id"] == "sniper");
        }

        [Fact]
        public void ATimedCommanderUpgradeEndsWhenItsTimeHasPassed()
        {
            Home();
            // The commander upgrade costs 500 coins, taking 2,000 to 1,500.
            Type("click btnNegative", "click btnCommanders", "wait 1", "click " + Commanders + "info/pnlUpgrade/btnUpgrade");
            Assert.Equal(1500, Coins());
            Assert.True(Shows("Special level upgrade in progress"));
            Assert.Equal("0", CommanderCell("1").lblSpecialLevelVal.text);

            // murdoch's special level 1 takes 600 seconds.
            OSTimeManager.instance.syncTime(new Hashtable { { "current_time", DateTimeOffset.UtcNow.AddSeconds(601).ToUnixTimeSeconds() } });
            Type("wait 1");
            Assert.Equal("+1", CommanderCell("1").lblSpecialLevelVal.text);
            Assert.False(Shows("Special level upgrade in progress"));
            Assert.True(Shows("1,000"));
        }

        [Fact]
        public void TheCommanderPickTakesACouponAndTheSecondPickItsPriceAndBothJoinThePlayer()
        {
            JsonObject record = Home();
            // owned counts the commanders before picking, so the new ones sit at indexes owned and
            // owned + 1 of the record's array.
            int owned = record["inventories"]["commanders"].AsArray().Count;
            // The first pick spends the one coupon.
            Type("click btnNegative", "click btnRecruit", "wait 1", "click " + Gacha + "pick3/card2", "wait 4");
            JsonArray commanders = record["inventories"]["commanders"].AsArray();
            string first = OS_CommanderDB.instance.getDB((string)commanders[owned]["commander_id"]).CommanderName;
            Assert.True(Shows(first + " has joined your team!"));
            Assert.Equal("0", (string)record["money"]["commander_coupon_cnt"]);

            // Closing the join message and confirming the small box's offer pays for a second pick
            // with 10 gold bars, taking 30 to 20.
            Type("click " + SmallBox + "btnNegative", "wait 1", "click " + SmallBox + "btnPositive", "wait 1", "click " + Gacha + "pick2/card1", "wait 4");
            Assert.Equal(20, Bills());
            Assert.Equal(owned + 2, OS_PlayerData.instance.inventoryCommanders.Length);
            Assert.True(Shows(OS_CommanderDB.instance.getDB((string)commanders[owned + 1]["commander_id"]).CommanderName + " has joined your team!"));

            // The coupon is spent: another pick is refused before anything is asked of the server.
            Type("click " + SmallBox + "btnNegative", "wait 1", "click btnRecruit", "wait 1", "click " + Gacha + "pick3/card1");
            Assert.True(Shows("Not enough coupons"));
            // The count stays at owned + 2: no third commander was added.
            Assert.Equal(owned + 2, commanders.Count);
        }

        [Fact]
        public void ASecondPickThatTheServerRefusesShowsNoCommanderJoining()
        {
            JsonObject record = Home();
            int owned = record["inventories"]["commanders"].AsArray().Count;
            Type("click btnNegative", "click btnRecruit", "wait 1", "click " + Gacha + "pick3/card2", "wait 4");
            // The gold bars are spent elsewhere: the device still counts 30, the server none.
            record["money"]["bills"] = "0";
            Type("click " + SmallBox + "btnNegative", "wait 1", "click " + SmallBox + "btnPositive", "wait 1", "click " + Gacha + "pick2/card1", "wait 1");
            // The server's refusal is shown; once it is confirmed, only the first pick's commander
            // may remain.
            Assert.True(Shows("not enough bills"));
            Type("click UI Root/Anchor/panel message box(Clone)/pnlMessageBox/btnPositive", "wait 4");

            Assert.Equal(owned + 1, record["inventories"]["commanders"].AsArray().Count);
            Assert.DoesNotContain(Screen(), line => line.EndsWith(" has joined your team!"));
            // No commander gacha panel is left after the refusal.
            Assert.Null(UnityEngine.Object.FindObjectOfType<UIMCS_GachaCommander>());
        }

        [Fact]
        public void ACouponBuyThatTheServerRefusesSaysNothingWasBought()
        {
            JsonObject record = Home();
            // The server has no gold bars while the device still holds 30, so the coupon buy
            // reaches the server and is refused there.
            record["money"]["bills"] = "0";
            Type("click btnNegative", "click btnRecruit", "wait 1", "click " + Gacha + "btnBuyCoupon", "wait 1", "click btnBuy", "wait 1");
            Assert.True(Shows("not enough bills"));
            Type("click UI Root/Anchor/panel message box(Clone)/pnlMessageBox/btnPositive");
            Assert.False(Shows("Coupons bought"));
            // The record keeps its one coupon.
            Assert.Equal("1", (string)record["money"]["commander_coupon_cnt"]);
        }

        [Fact]
        public void TheFreeSupplyBoxAtHomeGivesTheBoxPicked()
        {
            JsonObject record = Home();
            Assert.True(Shows("Free supply box"));
            // Picking box3 adds 1 gold bar on both sides, taking 30 to 31.
            Type("click box3", "wait 5");
            Assert.Equal(31, Bills());
            Assert.Equal("31", (string)record["money"]["bills"]);
            Assert.True(Shows("Gold bars"));
            Assert.True(Shows("x300"));
        }

        [Fact]
        public void TheStageClearRewardPickAddsTheRewardOnceAGame()
        {
            const string Pick = "UI Root/Anchor/panel gacha stage clear reward(Clone)/pnlMessageBox/pick3/card1";
            Home();
            Type("click btnNegative");
            // A game id and an active level are set, as a cleared stage would set them.
            GameProgressManager.GetInstance().GameId = "game-1";
            OS_LevelResourceManager.instance.activeLevelInfo = OS_LevelResourceManager.instance.getLevelInfo("level_02");
            OS_Reward reward = null;
            // The pick is opened twice with the same game id; the second claim must fail with the
            // error shown, so the reward counts once.
            for (int i = 0; i < 2; i++)
            {
                KakaoLBManager.instance.StartCoroutine(OpenStageClearReward());
                Type("wait 1", "click " + Pick, "wait 4");
                if (i == 0)
                    reward = OS_RewardsManager.instance.rewards.First(r => r.getRewardName() == Pick3().First().lblRewardName.text);
                Type("click " + SmallBox + "btnNegative", "wait 1");
            }
            Assert.True(Shows("Request failed (320)"));

            // The player holds the picked card's reward.
            int added = reward.reward_type == OS_Reward.REWARDS_TYPE.coins ? Coins() - 2000
                : reward.reward_type == OS_Reward.REWARDS_TYPE.bills ? Bills() - 30
                : reward.reward_type == OS_Reward.REWARDS_TYPE.commander_coupon ? LanteZoManager.instance.CommanderCouponCnt - 1
                : OS_PlayerData.instance.getItemInPosessionCnt(reward.item_code);
            Assert.Equal(reward.qty, added);
            // A blueprint reward is ruled out for this pick.
            Assert.NotEqual("blueprint", reward.item_code);
        }

        /// <summary>As the result screen of a cleared stage opens the pick (GameResultPanelController.onClickReward).</summary>
        static IEnumerator OpenStageClearReward()
        {
            // Creates the panel, waits until its show coroutine ends, then closes it.
            UIMCSMessageBox win = BRANELORSysUtil.createUI<UIMCSMessageBox>("panel gacha stage clear reward");
            yield return win.StartCoroutine(win.show());
            win.close();
        }

        static UIMCS_RewardCardPanel[] Pick3()
        {
            // Only cards with a reward name filled in are returned, which leaves out blank ones.
            return UnityEngine.Object.FindObjectsOfType<UIMCS_RewardCardPanel>().Where(c => c.lblRewardName.text.Length > 0).ToArray();
        }
    }
}
