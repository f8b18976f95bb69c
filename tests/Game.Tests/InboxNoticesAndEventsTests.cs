/*
 * These tests drive the whole game through Program.Launch and scripted Type steps against the
 * seeded server. They check both what the screen shows and what the server's player record holds.
 * Each test starts from PastTheTutorial and a guest sign-in, so the home screen opens its own
 * boxes in a fixed order. A scripted click answers whichever box is in front, so the click lists
 * must match that order exactly. The daily stamp and spot event tests also move the clock, on the
 * server record, in PlayerPrefs or through OSTimeManager, to reach a later day or hour.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the home screen's inbox, notices, events and daily stamp, played from the start
    /// program against the server's seed: three mails, three notices (text, text with a link, web
    /// page) and a new player's first login of the day.
    /// </summary>
    public class InboxNoticesAndEventsTests : Play
    {
        /// <summary>A guest on a new device signs in; the school box and the three notices are closed, the link followed.</summary>
        static void SignInUpToTheDailyStamp()
        {
            // PastTheTutorial runs before Launch here as in every test, so the guest sign-in lands
            // on home.
            PastTheTutorial();
            Program.Launch();
            // After the guest button, two confirmations and a wait, the last four clicks answer
            // home's boxes one at a time in the order the summary gives. One click too many or too
            // few would leave a different box on top for the caller.
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3",
                "click btnNegative", "click btnNegative", "click btnPositive", "click btnNegative");
        }

        JsonObject Record()
        {
            // The record is looked up again on every call, so each assertion sees what the game
            // has posted to the server since the last action.
            return server.Player(OS_LoginManager.instance.activeSession.uid);
        }

        static int Stamped()
        {
            // Only lines that equal the label exactly, two leading spaces included, are counted,
            // so each stamped day adds one. A result of 0 means the stamp box is not open.
            return Screen().Count(line => line == "  label: Stamped");
        }

        [Fact]
        public void AcceptedMailsAddTheirGiftsAndLeaveTheInboxUntilItIsEmpty()
        {
            SignInUpToTheDailyStamp();
            // The first two clicks close the boxes still in front of home after the stamp, as the
            // daily stamp test does, before the inbox opens.
            Type("click btnNegative", "click btnNegative", "click btnInbox");
            Assert.True(Shows("Welcome gift from the game team: 500 coins"));
            Assert.True(Shows("Iron Bear sent you 2 tickets"));
            Assert.True(Shows("Starter pack: 5 gold bars"));

            // The cell is picked by its full path and index [2], the third cell, which is the
            // ticket mail.
            Type("click UI Root/Anchor/panel inbox(Clone)/pnlMessageBox/list/grid/cell inbox(Clone)[2]/btnAccept");
            Assert.False(Shows("Iron Bear sent you 2 tickets"));
            // Two tickets from the mail make 7, so the guest started with 5. The two other mails
            // stay in the server's mailbox.
            Assert.Equal("7", (string)Record()["user"]["tickets"]);
            Assert.Equal(2, Record()["mailbox"].AsArray().Count);

            Type("click btnAcceptAll", "click btnPositive");
            // Accept all, after its confirm box, takes the other two mails. Coins go from 1,100,
            // the amount shown after the stamp, up by 500 to 1,600, and bills end at 15 after the
            // 5 gold bars.
            Assert.Equal("1600", (string)Record()["money"]["coins"]);
            Assert.Equal("15", (string)Record()["money"]["bills"]);
            Assert.Empty(Record()["mailbox"].AsArray());
            Assert.True(Shows("1,600"));

            Type("click btnInbox");
            Assert.True(Shows("You have no mail."));
        }

        [Fact]
        public void UnreadNoticesOpenOnceAndALinkButtonOpensItsPage()
        {
            PastTheTutorial();
            Program.Launch();
            // The sign-in stops after the school box so that each notice can be checked as it
            // opens.
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3", "click btnNegative");
            Assert.True(Shows("Welcome, commander"));

            Type("click btnNegative");
            Assert.True(Shows("Coin hour"));
            Assert.False(Shows("Close"));
            // A followed link only appears as a console line here, so output is captured around
            // the click. The finally puts the real writer back even if the click throws, so later
            // output is not lost.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Type("click btnPositive");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Application.OpenURL: http://127.0.0.1:8080/web/event", log.ToString());
            // The server counts clicks per notice id, so this is the first and only click on the
            // coin hour notice.
            Assert.Equal("1", (string)Record()["state"]["clicks"]["notice_coin_hour"]);
            Assert.True(Shows("UI Root/Anchor/panel webview notice(Clone)/pnlMessageBox/btnNegative"));
            // These three clicks close the web page box and the rest, after which getNextNoticeId
            // returns null because no notice is left unread.
            Type("click btnNegative", "click btnNegative", "click btnNegative");
            Assert.Null(GameProgressManager.GetInstance().getNextNoticeId());

            // Notices already read must not open again on the next start, yet btnNotice still
            // lists every notice.
            Restart();
            Type("wait 5");
            Assert.Equal("home", Application.loadedLevelName);
            Assert.False(Shows("Welcome, commander"));
            Assert.False(Shows("Coin hour"));

            Type("click btnNotice");
            Assert.True(Shows("Welcome, commander"));
            Assert.True(Shows("Update notes"));
        }

        [Fact]
        public void TheDailyStampOpensAtTheFirstStartOfADayWithThatDaysReward()
        {
            SignInUpToTheDailyStamp();
            // The first start of the day shows one stamp, and the coins already include that day's
            // reward.
            Assert.Equal(1, Stamped());
            Assert.True(Shows("1,100"));
            Type("click btnNegative", "click btnNegative");

            Restart();
            Type("wait 5");
            // A second start on the same day opens no stamp box, and the coins stay unchanged.
            Assert.Equal(0, Stamped());
            Assert.True(Shows("1,100"));

            // The next day: the server saw the player last yesterday, and so did the device.
            JsonObject state = Record()["state"].AsObject();
            // The day is stored as a whole-day number in a string, so subtracting 1 moves it back
            // one day, for example "20000" becomes "19999". Because state is the live JsonObject,
            // the edit lands in the server's record.
            state["last_login_day"] = (long.Parse((string)state["last_login_day"]) - 1).ToString();
            // The device keeps its own mark of the last open. It is cleared and saved too, so the
            // device also sees a new day on the restart.
            PlayerPrefs.SetString("DF_DAILY_STAMP_LAST_OPEN", string.Empty);
            PlayerPrefs.Save();
            Restart();
            Type("wait 5");
            // Two stamps now show, and coins go from 1,100 to 1,300, which makes the second day's
            // reward 200.
            Assert.Equal(2, Stamped());
            Assert.True(Shows("1,300"));
        }

        [Fact]
        public void TheLevelsSpotEventCountsOnlyInItsHours()
        {
            PastTheTutorial();
            Program.Launch();
            Type("wait 5", "click btnGuest", "click btnPositive", "click btnPositive", "wait 3");
            // Integer division drops the seconds into the day, giving midnight UTC. For example,
            // 100000 / 86400 * 86400 = 86400.
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400;

            // The time goes in as a string in a Hashtable, the shape syncTime reads. This sets the
            // game clock to 19:00 UTC today, inside the coin event's hours, where the value is 10.
            OSTimeManager.instance.syncTime(new Hashtable { ["current_time"] = (today + 19 * 3600).ToString() });
            Assert.Equal(10f, OS_SpotEventManager.instance.getSpotEventValueEffective("coins"));
            Assert.Equal("Coin hour", OS_SpotEventManager.instance.getSpotEventTitle("coins"));

            OSTimeManager.instance.syncTime(new Hashtable { ["current_time"] = (today + 21 * 3600).ToString() });
            // At 21:00 the same event gives 0, outside its hours.
            Assert.Equal(0f, OS_SpotEventManager.instance.getSpotEventValueEffective("coins"));
        }
    }
}
