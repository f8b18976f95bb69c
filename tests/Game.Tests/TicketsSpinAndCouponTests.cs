using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the home screen's top bar and menu: the tickets and their recharge clock, the spin
    /// wheel (free, paid, not enough coins) and the coupon box. The server's clock runs with the
    /// frames here, as in the start program, so `wait` moves it as it moves the game's clock.
    /// </summary>
    public class TicketsSpinAndCouponTests : Play
    {
        // seed.json's spin_wheel prizes by face (1 to 8): the money they add and how much.
        static readonly string[] PrizeType = { "coins", "coins", "coins", "coins", "tickets", "tickets", "bills", "bills" };
        static readonly int[] PrizeQty = { 5, 10, 20, 100, 1, 3, 1, 5 };

        public TicketsSpinAndCouponTests()
        {
            ServerClockFollowsFrames();
        }

        /// <summary>Signs in with Facebook as uid and closes the boxes of home's first open.</summary>
        void Home(string uid)
        {
            SignedInAtHome(uid);
            Assert.Equal("home", Application.loadedLevelName);
        }

        /// <summary>What the game holds of coins, bills (gold bars) or tickets.</summary>
        static int Money(string type)
        {
            return type == "coins" ? LanteZoManager.instance.getCoinsInPossesion() : type == "bills"
                ? LanteZoManager.instance.getBillsInPossesion() : GameProgressManager.GetInstance().TicketCount;
        }

        [Fact]
        public void AUsedTicketComesBackAfterItsIntervalOnTheBarAndOnTheServer()
        {
            JsonObject record = server.Player("fb300");
            record["user"]["tickets"] = "1";
            record["state"]["ticket_charged_at"] = (GameServer.Clock() - 300).ToString();
            Home("fb300");

            UIMCS_TicketLabel bar = UnityEngine.Object.FindObjectOfType<UIMCS_TicketLabel>();
            GameProgressManager progress = GameProgressManager.GetInstance();
            Assert.Equal(1, progress.TicketCount);
            Assert.Equal("1", bar.lblTicketCount.text);
            Assert.Matches("^4:[0-5][0-9]$", bar.lblTicketNextTime.text);

            Type("wait 300");
            Assert.Equal(2, progress.TicketCount);
            Assert.Equal("2", bar.lblTicketCount.text);
            Assert.Matches("^9:[0-5][0-9]$", bar.lblTicketNextTime.text);

            // The server's own count, read again by the home screen, is the same.
            DateTime next = progress.NewTicketNextTime;
            KakaoLBManager.instance.StartCoroutine(KakaoLBManager.instance.coLoadLeaderBoard(true));
            Type("wait 1");
            Assert.Equal("2", (string)record["user"]["tickets"]);
            Assert.Equal(2, progress.TicketCount);
            Assert.InRange((progress.NewTicketNextTime - next).TotalSeconds, -2, 2);
        }

        [Fact]
        public void AFreeSpinCostsNothingAndAPaidOneTheLevelsPriceInCoinsAndEachAddsItsPrize()
        {
            Home("fb301");
            Type("click btnSpin");
            Assert.True(Shows("Your free spin is ready."));

            SpinWheelControl lastWheel = GameObject.Find("wheel 3").GetComponent<SpinWheelControl>();
            foreach (int price in new[] { 0, 10 })
            {
                var before = new Dictionary<string, int> { ["coins"] = Money("coins"), ["bills"] = Money("bills"), ["tickets"] = Money("tickets") };
                Type(price == 0 ? "click btnPickFree" : "click btnPickCharge");
                int face = lastWheel.goalIndex;
                Type("wait 10");

                Assert.True(Shows("You won!"));
                Assert.True(Shows(TextManager.GetText("SPIN_PRIZE_NM_" + face.ToString("00"))));
                foreach (var money in before)
                    Assert.Equal(money.Value - (money.Key == "coins" ? price : 0) + (money.Key == PrizeType[face - 1] ? PrizeQty[face - 1] : 0), Money(money.Key));
                Assert.Equal(Money("coins").ToString(), (string)server.Player("fb301")["money"]["coins"]);
                Assert.True(Shows("The free spin is charging. You can spin for coins meanwhile."));
                Assert.True(Shows("Spin (10)"));
                Type("click btnPositive");
            }
        }

        [Fact]
        public void APaidSpinThatTheServerRefusesTakesNoCoins()
        {
            Home("fb301");
            Type("click btnSpin", "click btnPickFree", "wait 10", "click btnPositive");
            int coins = Money("coins");
            // The coins are spent elsewhere: the device still counts them, the server has 5.
            server.Player("fb301")["money"]["coins"] = "5";

            Type("click btnPickCharge", "wait 10");
            Assert.True(Shows("Not enough coins for a spin."));
            Assert.Equal(coins, Money("coins"));
        }

        [Fact]
        public void WithoutTheCoinsForASpinTheBudgetBoxOffersTheCoinShop()
        {
            // fb300 has 5 coins and its free spin is far off: the login's clock reaches the wheel.
            Home("fb300");
            Type("click btnSpin");
            Assert.False(Shows("Free spin"));

            Type("click btnPickCharge");
            Assert.True(Shows("Not enough coins"));
            Assert.True(Shows("You don't have enough coins. Buy more?"));
            Type("click btnNegative");
            Assert.False(Shows("Not enough coins"));
            Assert.Equal(5, Money("coins"));
            Assert.Equal("5", (string)server.Player("fb300")["money"]["coins"]);
        }

        [Fact]
        public void ACouponGivesItsRewardOnceAndBadOrShortCodesGiveNothing()
        {
            Home("fb302");
            Type("click btnCoupon");
            Assert.True(Shows("Type your coupon code (at least 3 characters)."));

            // Below 3 characters the button stays off and nothing is asked.
            Type("type input ab", "click btnInput");
            Assert.False(Shows("Enter another coupon"));

            int coins = Money("coins");
            Type("type input Welcome500", "click btnInput");
            Assert.True(Shows("Coupon accepted: 500 coins were added."));
            Assert.Equal(coins + 500, Money("coins"));

            Type("click btnPositive", "type input welcome500", "click btnInput");
            Assert.True(Shows("You have already used this coupon."));
            Assert.Equal(coins + 500, Money("coins"));

            Type("click btnPositive", "type input nosuchcode", "click btnInput");
            Assert.True(Shows("This coupon code is not valid."));
            Assert.Equal((coins + 500).ToString(), (string)server.Player("fb302")["money"]["coins"]);

            // Close on the message closes the coupon box too.
            Type("click UI Root/Anchor/panel message box(Clone)/pnlMessageBox/btnNegative");
            Assert.False(Shows("Type your coupon code (at least 3 characters)."));
        }
    }
}
