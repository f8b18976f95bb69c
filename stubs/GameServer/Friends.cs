// Stands in for the game's own server: friends who play the game, tickets sent to them, invitations and the help log.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    /// <summary>
    /// The friends named friend_1 .. friend_N (N = friends_count) who have a record here, best
    /// first, each as a ranking row: uid, nick_name and thumb_url (kept encrypted), reputation_score,
    /// allow_send_ticket, best_score (the sum of its stages' best scores) and the commander_id, exp
    /// and special_level of its team's main commander.
    /// </summary>
    string AppFriends(NameValueCollection q)
    {
        string uid = q["uid"] ?? string.Empty;
        if (!players.ContainsKey(uid))
            return NotLoggedIn(q);
        int.TryParse(q["friends_count"], out int count);
        JsonArray rows = new JsonArray();
        foreach (JsonObject row in Enumerable.Range(1, Math.Max(0, count)).Select(i => q["friend_" + i])
            .Where(friend => friend != null && friend != uid && players.ContainsKey(friend))
            .Select(friend => FriendRow(players[friend])).OrderByDescending(row => Int(row["best_score"])))
            rows.Add(row);
        return Json(new JsonObject { ["app_friends"] = rows });
    }

    static JsonObject FriendRow(JsonObject record)
    {
        JsonNode user = record["user"];
        JsonArray commanders = record["my_team"]["commanders"].AsArray();
        JsonNode commander = commanders.FirstOrDefault(c => (string)c["main_unit"] == "1") ?? commanders[0];
        return new JsonObject
        {
            ["uid"] = user["uid"].DeepClone(),
            ["nick_name"] = user["nick_name"].DeepClone(),
            ["thumb_url"] = user["thumb_url"].DeepClone(),
            ["reputation_score"] = user["reputation_score"].DeepClone(),
            ["allow_send_ticket"] = user["allow_send_ticket"].DeepClone(),
            ["best_score"] = record["stage_clear_log"].AsArray().Sum(log => Int(log["best_score"])).ToString(CultureInfo.InvariantCulture),
            ["commander_id"] = commander["commander_id"].DeepClone(),
            ["exp"] = commander["exp"].DeepClone(),
            ["special_level"] = commander["special_level"].DeepClone(),
        };
    }

    /// <summary>
    /// A ticket for the player to_user_id: a mail of settings.send_ticket's gift_qty tickets in
    /// that player's mailbox (accepting it is the inbox's work), when that player takes tickets
    /// (allow_send_ticket) and this one's last ticket to it is more than send_ticket.interval
    /// seconds old. limited_until is the Unix time of the next ticket allowed to that player.
    /// </summary>
    string SendTicket(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string to = q["to_user_id"] ?? string.Empty;
        if (!players.TryGetValue(to, out JsonObject friend))
            return Error("404", "unknown player " + to);
        if ((string)friend["user"]["allow_send_ticket"] != "1")
            return Error("403", "This friend doesn't accept tickets.");
        long now = Now();
        JsonObject state = record["state"].AsObject();
        if (state["tickets_sent"] == null)
            state["tickets_sent"] = new JsonObject();
        JsonObject sent = state["tickets_sent"].AsObject();
        if (sent[to] != null && Int(sent[to]) > now)
            return Error("409", "You sent this friend a ticket a short while ago.");

        JsonObject sendTicket = settings["send_ticket"].AsObject();
        long until = now + Int(sendTicket["interval"]);
        // The mail keeps the text of each language; the inbox answers the one the friend reads.
        string sender = Decrypt((string)record["user"]["nick_name"]);
        JsonObject msg = new JsonObject();
        foreach (KeyValuePair<string, JsonNode> text in sendTicket["msg"].AsObject())
            msg[text.Key] = ((string)text.Value).Replace("#SENDER#", sender);
        sent[to] = until.ToString(CultureInfo.InvariantCulture);
        friend["mailbox"].AsArray().Add(new JsonObject
        {
            ["id"] = "ticket-" + q["uid"] + "-" + now.ToString(CultureInfo.InvariantCulture),
            ["sender"] = q["uid"],
            ["msg"] = msg,
            ["gift_type"] = "tickets",
            ["gift_qty"] = sendTicket["gift_qty"].DeepClone(),
            ["show_always"] = "0",
            ["accepted"] = "0",
        });
        return Json(new JsonObject
        {
            ["limited_until"] = until.ToString(CultureInfo.InvariantCulture),
            ["user"] = User(record, now),
            ["money"] = Money(record, now),
        });
    }

    /// <summary>
    /// Records an invitation of invited_user_id, unless that player was invited less than
    /// retry_period seconds ago or max_cnt_per_day invitations were sent today (UTC). Each one
    /// counts in total_invitation_cnt and, while the level's invitation_reward_enabled is on, gives
    /// the level's invitation_reward_category reward (cnt of it). The answer's invitations are the
    /// new counts and list.
    /// </summary>
    string Invite(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        string to = q["invited_user_id"] ?? string.Empty;
        JsonObject limits = settings["invitations"].AsObject();
        if (record["sent_invitations"] == null)
            record["sent_invitations"] = new JsonArray();
        JsonArray sent = record["sent_invitations"].AsArray();
        JsonNode earlier = sent.FirstOrDefault(i => (string)i["uid"] == to);
        if (earlier != null && Int(earlier["invited_at"]) + Int(limits["retry_period"]) > now)
            return Error("409", "This friend was invited a short while ago.");
        if (sent.Count(i => Int(i["invited_at"]) / Day == now / Day) >= Int(limits["max_cnt_per_day"]))
            return Error("429", "No more invitations today.");

        if (earlier == null)
            sent.Add(new JsonObject { ["uid"] = to, ["invited_at"] = now.ToString(CultureInfo.InvariantCulture) });
        else
            earlier["invited_at"] = now.ToString(CultureInfo.InvariantCulture);
        JsonObject invitations = record["invitations"].AsObject();
        invitations["total_invitation_cnt"] = (Int(invitations["total_invitation_cnt"]) + 1).ToString(CultureInfo.InvariantCulture);
        JsonNode reward = Level["invitation_reward_category"];
        if ((string)Level["invitation_reward_enabled"]["android"] == "1")
            AddGift(record, (string)reward["android"], Int(reward["cnt"]), now);

        return Json(new JsonObject
        {
            ["invitations"] = Invitations(record, now),
            ["user"] = User(record, now),
            ["money"] = Money(record, now),
        });
    }

    /// <summary>
    /// The invitation counts (total_invitation_cnt, today_invitation_cnt, max_cnt_per_day,
    /// retry_period) and, as invitations, each invited player's uid with ttl, the days (rounded up)
    /// before it may be invited again.
    /// </summary>
    JsonObject Invitations(JsonObject record, long now)
    {
        JsonArray sent = (record["sent_invitations"] ?? new JsonArray()).AsArray();
        long retry = Int(settings["invitations"]["retry_period"]);
        JsonObject answer = record["invitations"].DeepClone().AsObject();
        Merge(answer, settings["invitations"].AsObject());
        answer["today_invitation_cnt"] = sent.Count(i => Int(i["invited_at"]) / Day == now / Day).ToString(CultureInfo.InvariantCulture);
        answer["invitations"] = new JsonArray(sent.Select(i => (JsonNode)new JsonObject
        {
            ["uid"] = i["uid"].DeepClone(),
            ["ttl"] = Math.Max(0, (Int(i["invited_at"]) + retry - now + Day - 1) / Day).ToString(CultureInfo.InvariantCulture),
        }).ToArray());
        return answer;
    }

    /// <summary>
    /// The friends whose commanders have helped in this player's games, as help_log_info entries
    /// whose help_id is the helper's uid (the record's help_log).
    /// </summary>
    string HelpLog(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        return Json(new JsonObject { ["help_log_info"] = (record["help_log"] ?? new JsonArray()).DeepClone() });
    }

    // A name as the game reads it (BRANELORCryptography.Decrypt of the unescaped text), in plain text.
    string Decrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = encryptKey;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(WebUtility.UrlDecode(text).Replace("!", "+")), encryptIv));
        }
    }
}
