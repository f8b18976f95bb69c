// Stands in for the game's own server: video and free gift timers, the review, share and cross promotion rewards, push tokens and pushes, and the play log.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    /// <summary>
    /// The clicks that wait for a timer: the video's free gold bar (free_goldbar) and the free
    /// supply box (free_gift). A click before its time gives nothing.
    /// </summary>
    static string FreeGiftTimer(string clickCode)
    {
        return clickCode == "video_ads_free_goldbar" ? "free_goldbar" : clickCode == "free_supply_box" ? "free_gift" : null;
    }

    static bool FreeGiftDue(JsonObject record, string clickCode, long now)
    {
        string timer = FreeGiftTimer(clickCode);
        return timer == null || Int(record["state"][timer + "_at"]) <= now;
    }

    // A granted free gift: the next one comes after the seed's interval for it.
    void StartFreeGiftTimer(JsonObject record, string clickCode, long now)
    {
        string timer = FreeGiftTimer(clickCode);
        if (timer != null)
            record["state"][timer + "_at"] = (now + Int(settings[timer + "_interval"])).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// free_gift and free_goldbar as BRANELORServerGameData reads them: time_remaing, the seconds
    /// until the next one (0: ready now), and count, the gifts ready (1 or 0).
    /// </summary>
    static void AddFreeGifts(JsonObject record, JsonObject answer, long now)
    {
        foreach (string timer in new[] { "free_gift", "free_goldbar" })
        {
            long remaining = Math.Max(0, Int(record["state"][timer + "_at"]) - now);
            answer[timer] = new JsonObject { ["time_remaing"] = remaining.ToString(CultureInfo.InvariantCulture), ["count"] = remaining == 0 ? "1" : "0" };
        }
    }

    // The login's token: the device's push registration id, kept to reach the player.
    static void KeepPushToken(JsonObject record, string token)
    {
        if (!string.IsNullOrEmpty(token))
            record["state"]["push_token"] = token;
    }

    /// <summary>
    /// type review: the level's kReviewInfo reward_coin, once per game version (ver, kept as the
    /// user's reviewed_version). type recordingshare: game_setting's videoShareDailyRewardCoin
    /// once a UTC day; recordingshare answers when the next one is due (Unix seconds).
    /// </summary>
    string ReceiveReward(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonObject user = record["user"].AsObject();
        JsonObject state = record["state"].AsObject();
        JsonObject answer = new JsonObject();
        switch (q["type"])
        {
            case "review":
                string version = q["ver"] ?? string.Empty;
                if ((string)user["reviewed_version"] != version)
                {
                    AddGift(record, "coins", Int(Level["kReviewInfo"]["android"]["reward_coin"]), now);
                    user["reviewed_version"] = version;
                }
                break;
            case "recordingshare":
                if (Int(state["recordingshare_at"]) <= now)
                {
                    AddGift(record, "coins", Int(Level["game_setting"]["videoShareDailyRewardCoin"]), now);
                    state["recordingshare_at"] = ((now / Day + 1) * Day).ToString(CultureInfo.InvariantCulture);
                }
                answer["recordingshare"] = state["recordingshare_at"].DeepClone();
                break;
            default:
                return Error("400", "unknown reward " + q["type"]);
        }
        answer["user"] = User(record, now);
        answer["money"] = Money(record, now);
        return Json(answer);
    }

    /// <summary>
    /// A game of the level's cross_shock list that the player opened counts as installed: its
    /// reward (reward_type, reward_cnt) is added once per player and game. rewarded is 1 for a
    /// listed game (granted now or before), 0 otherwise.
    /// </summary>
    string CheckCrossShockReward(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        string appKey = q["app_key"] ?? string.Empty;
        JsonNode crossShock = Level["cross_shock"];
        bool listed = crossShock["games"].AsArray().Any(g => (string)g["game_key"] == appKey);
        JsonArray rewarded = record["state"]["crossshock_rewarded"].AsArray();
        if (listed && !rewarded.Any(k => (string)k == appKey))
        {
            rewarded.Add(appKey);
            AddGift(record, (string)crossShock["reward_type"], Int(crossShock["reward_cnt"]), now);
        }
        return Json(new JsonObject { ["rewarded"] = listed ? "1" : "0", ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    /// <summary>
    /// A push to another player (to_user_id) reaches that player's device when it has given its
    /// push token: kept in its record's pushes with the title and message. sent is 1 then.
    /// </summary>
    string SendPush(NameValueCollection q)
    {
        if (!players.ContainsKey(q["uid"] ?? string.Empty))
            return NotLoggedIn(q);
        bool sent = false;
        if (players.TryGetValue(q["to_user_id"] ?? string.Empty, out JsonObject to) && !string.IsNullOrEmpty((string)to["state"]["push_token"]))
        {
            to["state"]["pushes"].AsArray().Add(new JsonObject
            {
                ["from"] = q["uid"], ["token"] = to["state"]["push_token"].DeepClone(), ["title"] = q["push_title"], ["msg"] = q["push_msg"],
                ["show_only_offline"] = q["show_only_offline"],
            });
            sent = true;
        }
        return Json(new JsonObject { ["sent"] = sent ? "1" : "0" });
    }

    /// <summary>
    /// The play statistics server: each report (cmd stat) of a known user is kept in its
    /// record's play_log, every value as sent.
    /// </summary>
    string PlayLog(NameValueCollection q)
    {
        if (players.TryGetValue(q["user"] ?? string.Empty, out JsonObject record))
        {
            JsonObject entry = new JsonObject();
            foreach (string key in q.AllKeys)
                entry[key] = q[key];
            record["state"]["play_log"].AsArray().Add(entry);
        }
        return Json(new JsonObject { ["server_status"] = "ok" });
    }
}
