/*
 * Each test signs in with a friends string of comma-separated "uid:name" pairs and reaches home.
 * It then drives the screens with typed commands and checks both the labels and the server's
 * player records. The constructor ties the server clock to the frames, so a typed wait also moves
 * the server's timers, which the one-hour ticket timer check depends on. TicketCell and HelpCell
 * find a list cell by the name it shows, for reading its widgets after a click.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The social side of home: tickets sent to friends (from the inbox), invitations and a friend's
    /// commander called to help in the next battle. The friends are the seed's players, given to
    /// the Facebook stand-in as the sign-in user's friends; the server's clock runs with the frames.
    /// </summary>
    public class FriendsTests : Play
    {
        /// <summary>
        /// Tests append an index in brackets and a child path; index 1 turns out to be the first
        /// friend in the sign-in string, Iron Bear.
        /// </summary>
        const string TicketCells = "UI Root/Anchor/panel ticket send popup(Clone)/pnlMessageBox/list/grid/cell ticket send(Clone)";
        const string HelpCells = "UI Root/Anchor/panel play with friends popup(Clone)/pnlMessageBox/list/grid/cell friend help(Clone)";

        public FriendsTests()
        {
            // Without this, the server clock would ignore typed waits, and timers started by the
            // server would not move.
            ServerClockFollowsFrames();
        }

        /// <summary>Signs in with Facebook as uid (named Mina) with these friends, and closes home's first boxes.</summary>
        static void Home(string uid, string friends)
        {
            PastTheTutorial();
            // These settings must be set before Launch, which reads them during the sign-in.
            StandInSettings.SignInUserId = uid;
            StandInSettings.SignInUserName = "Mina";
            StandInSettings.SignInUserFriends = friends;
            Program.Launch();
            // Wait for the title, sign in, tick both agreement boxes, then wait for home to load.
            Type("wait 5", "click btnFacebook", "click chkAgreed1", "click chkAgreed2", "wait 3");
            Assert.Equal("home", Application.loadedLevelName);
            CloseHomeBoxes();
        }

        static Cell_TicketSend TicketCell(string name)
        {
            // Single throws if no cell or more than one cell shows the name, so two friends with
            // the same name would fail the lookup.
            return UnityEngine.Object.FindObjectsOfType<Cell_TicketSend>().Single(cell => cell.lblName.text == name);
        }

        static Cell_FriendHelp HelpCell(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Cell_FriendHelp>().Single(cell => cell.lblName.text == name);
        }

        [Fact]
        public void ATicketSentToAFriendReachesItsInboxAndItsTimerStopsASecondSend()
        {
            Home("fb600", "1001:Iron Bear,1002:Night Owl");
            // This array is read again later without refetching, so the test relies on the server
            // appending mails to this same array.
            JsonArray ironBearsMails = server.Player("1001")["mailbox"].AsArray();
            int mails = ironBearsMails.Count;

            Type("click btnInbox", "click btnSendTickets", "wait 2");
            Assert.True(Shows("Iron Bear"));
            Assert.True(Shows("Night Owl"));
            Type("click " + TicketCells + "[1]/panelContents/cbSend");
            Assert.True(Shows("Send a ticket to Iron Bear?"));
            Type("click btnPositive");

            Assert.Equal(mails + 1, ironBearsMails.Count);
            JsonNode mail = ironBearsMails.Last();
            Assert.Equal("Mina sent you a ticket", (string)mail["msg"]["en"]);
            Assert.Equal("fb600", (string)mail["sender"]);
            Assert.Equal("tickets", (string)mail["gift_type"]);
            Assert.Equal("1", (string)mail["gift_qty"]);
            Cell_TicketSend cell = TicketCell("Iron Bear");
            // The checkbox stays ticked after a send.
            Assert.True(cell.cbSend.value);

            // Again before the hour is up: no question, the time left shows instead, and nothing is sent.
            Type("click " + TicketCells + "[1]/panelContents/cbSend");
            Assert.False(Shows("Send a ticket to Iron Bear?"));
            // One hour with under a minute gone, for example 00:59:57.
            Assert.Matches("^00:59:[0-5][0-9]$", cell.lblNextTime.text);
            Assert.True(cell.lblNextTime.gameObject.activeInHierarchy);
            Assert.Equal(mails + 1, ironBearsMails.Count);
            // Five seconds later the timer still runs, so the checkbox is shown and still ticked.
            Type("wait 5");
            Assert.True(cell.cbSend.gameObject.activeInHierarchy);
            Assert.True(cell.cbSend.value);
        }

        [Fact]
        public void AFriendWhoTakesNoTicketsIsToldSoAndGetsNone()
        {
            // Set before sign-in, so the flag is already in the record when the friend list is
            // built.
            server.Player("1002")["user"]["allow_send_ticket"] = "0";
            Home("fb601", "1002:Night Owl");
            int mails = server.Player("1002")["mailbox"].AsArray().Count;

            Type("click btnInbox", "click btnSendTickets", "wait 2", "click " + TicketCells + "[1]/panelContents/cbSend");
            Assert.True(Shows("This friend doesn't accept tickets."));
            Assert.False(Shows("Send a ticket to Night Owl?"));
            // The refusal adds nothing to the mailbox.
            Assert.Equal(mails, server.Player("1002")["mailbox"].AsArray().Count);
        }

        [Fact]
        public void AnInvitationIsRecordedCountedAndRewardedOnceAFriendIsInvited()
        {
            // Iron Bear already plays, so the invite list starts empty.
            Home("fb602", "1001:Iron Bear");
            // Friends who play already are no one to invite.
            Type("click btnInvite");
            Assert.True(Shows("You have no friends to show here yet."));
            Type("click btnPositive");

            // A friend who doesn't play yet, as the messenger's plugin reports one.
            BRANELORFacebookManager.instance.onReceiveFriend("{\"user_id\":\"2001\",\"nickname\":\"Jun\",\"message_blocked\":false,\"profile_image_url\":\"\",\"supported_device\":true}");
            Type("click btnInvite", "wait 1");
            InvitePanelController panel = UnityEngine.Object.FindObjectOfType<InvitePanelController>();
            Assert.Equal("0", panel.lblTotalInvitationCnt.text);
            // Both counters start at zero.
            Assert.Equal("0/20", panel.lblTodayInvitationAvailableCnt.text);

            int coins = LanteZoManager.instance.getCoinsInPossesion();
            UIMCSContinueInviteFriends invite = panel.GetComponentInChildren<UIMCSContinueInviteFriends>();
            // The uid must match the one in the callback so this control marks itself as sent.
            invite.UserId = "2001";
            KakaoManager.instance.onSentInvitation("2001");
            Type("wait 1");
            Assert.True(invite.IsSentInvitation);
            Assert.Equal("1", panel.lblTotalInvitationCnt.text);
            Assert.Equal("1/20", panel.lblTodayInvitationAvailableCnt.text);
            // A successful invitation adds 100 coins.
            Assert.Equal(coins + 100, LanteZoManager.instance.getCoinsInPossesion());
            JsonObject record = server.Player("fb602");
            Assert.Equal("2001", (string)record["sent_invitations"][0]["uid"]);
            Assert.Equal("1", (string)record["invitations"]["total_invitation_cnt"]);
            // The invitation timer for 2001 ends about 30 days from now; the lower bound allows
            // for time passed since it was set.
            Assert.InRange((LanteZoManager.instance.restoreInvitationTimer("2001") - OSTimeManager.instance.UTCNow).TotalDays, 29.9, 30);

            // The same friend again: the server refuses and nothing more is counted.
            KakaoManager.instance.onSentInvitation("2001");
            Type("wait 1");
            Assert.True(Shows("This friend was invited a short while ago."));
            Assert.Equal("1", (string)record["invitations"]["total_invitation_cnt"]);
            Assert.Equal(coins + 100, LanteZoManager.instance.getCoinsInPossesion());
        }

        [Fact]
        public void AFriendsCommanderPickedAtHomeGoesWithTheNextGamesStart()
        {
            Home("fb603", "1001:Iron Bear,1002:Night Owl");
            // Written after sign-in, this marks Night Owl as already helped when the help list is
            // opened.
            server.Player("fb603")["help_log"] = JsonNode.Parse("[{\"help_id\": \"1002\"}]");
            Assert.True(Shows("No friend's commander is with you."));

            Type("click btnSpawnFriend", "wait 2");
            Assert.True(Shows("Iron Bear"));
            Assert.False(HelpCell("Iron Bear").pnlHelped.activeSelf);
            Assert.True(HelpCell("Night Owl").pnlHelped.activeSelf);
            // Index 1 picks Iron Bear, who has not helped yet.
            Type("click " + HelpCells + "[1]", "wait 1");

            // Picking a friend closes the help panel.
            Assert.Null(UnityEngine.Object.FindObjectOfType<FriendHelpPanelController>());
            Assert.True(Shows("Coming to help in your next battle:"));
            Assert.True(Shows("Iron Bear"));
            // The request is kept for the next game start, with the commander and experience the
            // server gives for that friend.
            Assert.True(OS_RequestCommander.instance.createOnGameStart);
            Assert.Equal("murdoch", OS_RequestCommander.instance.requestCommander.commander_id);
            Assert.Equal(900f, OS_RequestCommander.instance.requestCommander.exp);
            // The start-game URL carries the picked friend's uid.
            Assert.Contains("&help_uid=1001&", BRANELORServerUtil.instance.getURL_start_game());

            Type("click btnSpawnDelete");
            Assert.True(Shows("No friend's commander is with you."));
            // After removal, the help_uid parameter is sent empty.
            Assert.Contains("&help_uid=&", BRANELORServerUtil.instance.getURL_start_game());
        }
    }
}
