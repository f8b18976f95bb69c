/*
 * Drives the money, ticket and signing code directly: each manager is created with Make, and Unity
 * frames are stepped through EngineLoop instead of launching the game. Server answers go in as
 * Hashtables to syncResult or syncTime, and the tests then check the managers, the ticket label
 * and the built address.
 */
using System;
using System.Collections;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the main cluster that run without the start program: the money the player holds
    /// against the server's figures, the ticket recharge, and the signed request addresses.
    /// </summary>
    public class ShopAndServerTests : World
    {
        /// <summary>
        /// Builds a sync payload shaped like the server's, holding only a money table; coupons and
        /// commander_coupon_cnt are always 0.
        /// </summary>
        static Hashtable Money(int bills, int coins, int points)
        {
            return new Hashtable { { "money", new Hashtable { { "bills", bills }, { "coins", coins }, { "coupons", 0 }, { "points", points }, { "commander_coupon_cnt", 0 } } } };
        }

        [Fact]
        public void SpendingNotYetConfirmedStaysOffTheServersFiguresAndBoundsWhatCanBeBought()
        {
            GameProgressManager progress = Make<GameProgressManager>();
            LanteZoManager wallet = Make<LanteZoManager>();
            EngineLoop.RunFrames(1);
            progress.syncResult(Money(10, 100, 257));

            // Spending 30 leaves 70 unconfirmed; the 500 is more than what is left, and the
            // asserts below show that none of it is taken.
            wallet.consumeCoins(30);
            wallet.consumeCoins(500);
            // Resyncing the same server figures keeps the pending spend, so 100 - 30 = 70 is held,
            // and the budget checks below use that figure.
            progress.syncResult(Money(10, 100, 257));

            Assert.Equal(70, wallet.getCoinsInPossesion());
            Assert.True(wallet.hasEnoughBudget(70, GameProgressManager.PRICE_TYPE.coins));
            Assert.False(wallet.hasEnoughBudget(71, GameProgressManager.PRICE_TYPE.coins));
            Assert.False(wallet.hasEnoughBudget(11, GameProgressManager.PRICE_TYPE.bills));
            Assert.False(wallet.hasEnoughBudget(1, GameProgressManager.PRICE_TYPE.invalid));
            Assert.Equal(2, wallet.getPointsPrizeCount());

            // Once the spend is committed, the server itself reports 70 and the held amount stays
            // 70, so the 30 is not subtracted twice.
            wallet.commitExpenses();
            progress.syncResult(Money(10, 70, 257));
            Assert.Equal(70, wallet.getCoinsInPossesion());
        }

        [Fact]
        public void AUsedTicketComesBackOnceItsIntervalHasPassedOnTheServerClock()
        {
            OSTimeManager clock = Make<OSTimeManager>();
            GameProgressManager progress = Make<GameProgressManager>();
            // The object is built inactive so the three label fields are set before Unity runs the
            // component's Awake and OnEnable, which happen on activation.
            GameObject go = new GameObject("tickets");
            go.SetActive(false);
            UIMCS_TicketLabel label = go.AddComponent<UIMCS_TicketLabel>();
            label.lblTicketCount = Child<UILabel>(go);
            label.lblTicketExtraCount = Child<UILabel>(go);
            label.lblTicketNextTime = Child<UILabel>(go);
            go.SetActive(true);
            progress.syncResult(new Hashtable { { "user", new Hashtable { { "tickets", AppConfig.kTicketMax }, { "ticket_interval", 600 }, { "next_ticket_after", 0 } } } });
            EngineLoop.RunFrames(1);

            progress.consumeTicket();
            label.updateTicketLabel();
            EngineLoop.RunFrames(1);
            Assert.Equal((AppConfig.kTicketMax - 1).ToString(), label.lblTicketCount.text);
            // The 600-second interval has only just started, so the countdown reads a little under
            // 10:00.
            Assert.StartsWith("9:5", label.lblTicketNextTime.text);

            // Moving the server clock 601 seconds ahead passes one interval; the two frames let
            // the ticket come back and the label redraw.
            clock.syncTime(new Hashtable { { "current_time", DateTimeOffset.UtcNow.AddSeconds(601).ToUnixTimeSeconds() } });
            EngineLoop.RunFrames(2);

            Assert.Equal(AppConfig.kTicketMax, progress.TicketCount);
            Assert.Equal(AppConfig.kTicketMax.ToString(), label.lblTicketCount.text);
            Assert.Equal("10:00", label.lblTicketNextTime.text);
        }

        [Fact]
        public void ARequestAddressCarriesASignatureOfItsSortedQueryAndTheAppsKey()
        {
            Make<OSTimeManager>();
            Make<RemoteLevelLoadManager>();
            BRANELORServerUtil server = Make<BRANELORServerUtil>();
            // The space in the uid checks that values are escaped in the address but signed
            // unescaped.
            server.uid = "player 1";

            string url = DorroRix.OSURL.addInfo("item_id", "tank", "count", 2).getURL("buy_upgrade");

            Assert.StartsWith("http://127.0.0.1:8080/buy_upgrade.php?", url);
            string[] pairs = url.Substring(url.IndexOf('?') + 1).Split('&');
            string sig = WWW.UnEscapeURL(pairs.Last().Substring("sig=".Length));
            string query = string.Join("&", pairs.Take(pairs.Length - 1).Select(p => p.Split('=')[0] + "=" + WWW.UnEscapeURL(p.Split('=')[1])));
            // count coming directly before current_time shows that the pairs are sorted by key
            // before signing.
            Assert.Contains("count=2&current_time=", query);
            Assert.Contains("item_id=tank", query);
            Assert.Contains("uid=player 1", query);
            using (MD5 md5 = MD5.Create())
            {
                // The expected signature is the lowercase hex MD5 of the UTF-8 query with the
                // app's key appended directly after it.
                string expected = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(query + "local-signature-key")).Select(b => b.ToString("x2")));
                Assert.Equal(expected, sig);
            }
        }
    }
}
