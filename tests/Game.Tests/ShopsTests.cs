/*
 * Plays the shop flows in the running game. Each test starts as a guest at home and clicks through
 * the panels with Type. It then checks both the screen and the player's record on the test server,
 * and a purchase counts only when the server's money fields and the top bar labels agree.
 */
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the shops and the item shop: what is bought costs the level's price in the money
    /// shown at home, short money offers the shop of that money, gold bars cost real money, and an
    /// item bought can be equipped for the next game.
    /// </summary>
    public class ShopsTests : Play
    {
        const string CoinShop = "UI Root/Anchor/panel shop coin(Clone)/pnlMessageBox/";
        const string GoldBarShop = "UI Root/Anchor/panel shop goldbar(Clone)/pnlMessageBox/";
        const string ItemShop = "UI Root/Anchor/panel upgrade shop(Clone)/pnlMessageBox/";

        /// <summary>
        /// Reads a top bar label by its scene path; if the object is missing, the GetComponent call
        /// throws.
        /// </summary>
        static string TopBar(string name)
        {
            return GameObject.Find("UI Root/Anchor/TopBar/" + name).GetComponent<UILabel>().text;
        }

        [Fact]
        public void CoinsCostGoldBarsAndWithTooFewGoldBarsTheGoldBarShopSellsForRealMoneyOnly()
        {
            string uid = GuestAtHome();
            // money points into the server's record, so it shows the purchase later without
            // fetching the player again.
            JsonNode money = server.Player(uid)["money"];
            // The first coin pack is expected to add 1000 coins.
            int coins = int.Parse((string)money["coins"]) + 1000;
            LanteZoManager.instance.openBudgetShop(GameProgressManager.PRICE_TYPE.coins);
            // The wait lets the coin shop open, and the two positive clicks get through its
            // confirm boxes.
            Type("wait 1", "click " + CoinShop + "coin 01/btnBuy", "click btnPositive", "click btnPositive");
            Assert.Equal(coins.ToString(), (string)money["coins"]);
            // The pack is expected to use up all the guest's gold bars, which is why the second
            // try below is short.
            Assert.Equal("0", (string)money["bills"]);
            Assert.Equal(coins.ToString(AppConfig.kScoreFormat), TopBar("Coins"));
            Assert.Equal("0", TopBar("GoldBars"));

            Type("click " + CoinShop + "coin 01/btnBuy");
            Assert.True(Shows("Not enough gold bars"));
            // With no approved purchase, the gold bar buy is refunded and recorded on the server
            // as cancelled, so the bars stay at 0.
            Type("click btnPositive", "click " + GoldBarShop + "goldbar 01/btnBuy", "click btnPositive");
            Assert.True(Shows("Purchase refunded"));
            Assert.Equal("cancelled", (string)server.Player(uid)["state"]["purchases"]["1"]["status"]);
            Assert.Equal("0", TopBar("GoldBars"));

            // ApproveNextPurchase lets this purchase go through; the wait gives it time to
            // complete before the bars are checked.
            StandInSettings.ApproveNextPurchase();
            Type("click btnPositive", "click " + GoldBarShop + "goldbar 01/btnBuy", "click btnPositive", "wait 2");
            Assert.True(Shows("You received 10 gold bars."));
            Assert.Equal("10", (string)money["bills"]);
            Assert.Equal("10", TopBar("GoldBars"));
        }

        [Fact]
        public void AnItemBoughtIsInStockAndEquippedForTheNextGameAfterARestart()
        {
            string uid = GuestAtHome();
            int coins = int.Parse((string)server.Player(uid)["money"]["coins"]) - 300;
            Type("click btnItemShop", "click " + ItemShop + "items/item 02", "click " + ItemShop + "detail/btnBuy");
            Assert.Equal(coins.ToString(), (string)server.Player(uid)["money"]["coins"]);
            Assert.Equal("1", GameObject.Find(ItemShop + "items/item 02/stock").GetComponent<UILabel>().text);

            Type("click " + ItemShop + "items/item 02/chkEquip", "click btnPositive");
            Assert.True(Shows("Equipped for the next battle"));
            Assert.Equal("1", (string)server.Player(uid)["items"]["strong_body"]);

            // The restart checks that the equipped item lasts into a new session while long_item
            // stays unequipped.
            Restart();
            Type("wait 5");
            Assert.True(GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body));
            Assert.False(GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item));
        }

        [Fact]
        public void AnItemNotInStockCannotBeEquipped()
        {
            string uid = GuestAtHome();
            Type("click btnItemShop", "click " + ItemShop + "items/item 03/chkEquip");
            Assert.True(Shows("no long_item in stock"));

            // Closing the message must not equip the item, and the server's count stays 0.
            Type("click btnPositive");
            Assert.False(Shows("Equipped for the next battle"));
            Assert.Equal("0", (string)server.Player(uid)["items"]["long_item"]);
        }

        [Fact]
        public void AnInstructorCostsTheLevelsPriceAndATeamSlotWithoutTheGoldBarsOffersTheGoldBarShop()
        {
            string uid = GuestAtHome();
            Type("click btnInstructor", "click UI Root/Anchor/panel shop instructor(Clone)/pnlMessageBox/pnlNoMaxOnly/btnBuy");
            Assert.Equal("1", (string)server.Player(uid)["user"]["instructor_cnt"]);
            // Buying one instructor sets the cap to 1 and spends the gold bars, which leaves none
            // for the team slot.
            Assert.Equal(1f, OS_InstructorManager.instance.maxCount);
            Assert.Equal("0", TopBar("GoldBars"));

            // The team slot shop is opened by running its click coroutine directly; the wait lets
            // the panel appear.
            LanteZoManager.instance.StartCoroutine(LanteZoManager.instance.coOnClickAddTeamSlots());
            Type("wait 1", "click UI Root/Anchor/panel shop teamslot(Clone)/pnlMessageBox/pnlNoMaxOnly/btnBuy");
            Assert.True(Shows("Not enough gold bars"));
            Type("click btnPositive");
            // Being short on gold bars leads to the gold bar shop and its real-money price, while
            // team_slot_cnt stays at 6.
            Assert.True(Shows("$0.99"));
            Assert.Equal("6", (string)server.Player(uid)["user"]["team_slot_cnt"]);
        }
    }
}
