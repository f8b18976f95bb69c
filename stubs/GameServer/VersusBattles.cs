// Stands in for the game's server: versus battles (an opponent found for the player's versus team, the battle's end with its reward) and their logs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// An opponent is another player with a versus team (my_team), answered as vs_teams: user (uid,
/// name and profile_url as the game sent them, encrypted, reputation_score, win_cnt,
/// total_battle_cnt), commanders and units as in my_team. The opponent found last is kept in
/// state.vs_opponent; end_vs_game takes only that one, after start_game opened the game.
/// Each battle goes into both players' vs_battle_log (newest first), one row a battle with the
/// other player as challenger_uid: log_id, clear_rank from the log owner's side (above 0 a win),
/// reward_type and reward_qty (what can still be received: the defender's is the level's
/// VS_Battle_Result_Coin_Base.challengee, the challenger's 0, as its coins come with the result),
/// created_at. The defender's new_vs_battle_log_cnt counts the rows it has not seen.
/// </summary>
public sealed partial class GameServer
{
    static readonly Random vsRandom = new Random();

    /// <summary>
    /// pr_id: a vs_search price of the level's products; charge 1 pays it (a search the player
    /// asked for), 0 is the free search before a game starts. A random other player with a team,
    /// another than the last one when there is a choice.
    /// </summary>
    string PickVsOpponent(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode price = Level["products"]["vs_search"]["prices"].AsArray().FirstOrDefault(p => (string)p["pr_id"] == q["pr_id"]);
        if (price == null)
            return Error("404", "unknown product " + q["pr_id"]);
        string uid = (string)record["user"]["uid"];
        List<string> others = players.Where(p => p.Key != uid && HasTeam(p.Value)).Select(p => p.Key).ToList();
        if (others.Count == 0)
            return Error("404", "no opponent");
        if (others.Count > 1)
            others.Remove((string)record["state"]["vs_opponent"] ?? string.Empty);
        if (q["charge"] == "1" && !Spend(record, (string)price["buy_money_type"], Int(price["buy_price"])))
            return NotEnough((string)price["buy_money_type"]);
        return OpponentAnswer(record, others[vsRandom.Next(others.Count)], false);
    }

    /// <summary>
    /// target_uid: the player to fight again (a revenge), free of charge.
    /// </summary>
    string RetrieveVsOpponent(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string target = q["target_uid"] ?? string.Empty;
        if (target == (string)record["user"]["uid"] || !players.TryGetValue(target, out JsonObject other) || !HasTeam(other))
            return Error("404", "no opponent " + target);
        return OpponentAnswer(record, target, true);
    }

    static bool HasTeam(JsonObject record)
    {
        return record["my_team"]?["commanders"] is JsonArray commanders && commanders.Count > 0;
    }

    string OpponentAnswer(JsonObject record, string opponentUid, bool revenge)
    {
        JsonObject state = record["state"].AsObject();
        state["vs_opponent"] = opponentUid;
        state["vs_revenge"] = revenge ? opponentUid : string.Empty;
        JsonObject other = players[opponentUid];
        JsonObject user = other["user"].AsObject();
        JsonObject answer = Sync(record, Now());
        answer["vs_teams"] = new JsonObject
        {
            ["user"] = new JsonObject
            {
                ["uid"] = opponentUid,
                ["name"] = user["nick_name"].DeepClone(),
                ["profile_url"] = user["thumb_url"].DeepClone(),
                ["reputation_score"] = user["reputation_score"].DeepClone(),
                ["win_cnt"] = user["vs_win_cnt"].DeepClone(),
                ["total_battle_cnt"] = user["vs_total_battle_cnt"].DeepClone(),
            },
            ["commanders"] = other["my_team"]["commanders"].DeepClone(),
            ["units"] = other["my_team"]["units"].DeepClone(),
        };
        return Json(answer);
    }

    /// <summary>
    /// Ends the versus game that start_game opened (once), against the opponent found last: coin
    /// goes to the money, battle_point to the week's vs score, both players count the battle (and
    /// the winner a win), both logs get it, and both players' user_extra names the other as the
    /// last versus opponent (recently_played_vs_*; a revenge also sets recently_revenged_vs_uid).
    /// </summary>
    string EndVsGame(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject state = record["state"].AsObject();
        if (!IsOpenGame(record, q))
            return Error("302", "unknown game " + q["game_id"]);
        string target = q["target_uid"] ?? string.Empty;
        if ((string)state["vs_opponent"] != target || !players.TryGetValue(target, out JsonObject other))
            return Error("400", "not the opponent found: " + target);
        state.Remove("game_id");
        long now = Now();
        bool victory = q["is_victory"] == "1";
        int rank = int.Parse(q["clear_rank"], CultureInfo.InvariantCulture);

        Add(record["money"].AsObject(), "coins", int.Parse(q["coin"], CultureInfo.InvariantCulture));
        JsonObject scores = WeekScores(record, now);
        Add(scores, "vs", int.Parse(q["battle_point"], CultureInfo.InvariantCulture));
        Add(record["user"].AsObject(), "vs_total_battle_cnt", 1);
        Add(other["user"].AsObject(), "vs_total_battle_cnt", 1);
        Add((victory ? record : other)["user"].AsObject(), "vs_win_cnt", 1);

        int defenderReward = int.Parse(Level["VS_Battle_Result_Coin_Base"]["challengee"].ToString(), CultureInfo.InvariantCulture);
        AddVsLog(record, other, rank, 0, now);
        AddVsLog(other, record, -rank, defenderReward, now);
        Add(other, "new_vs_battle_log_cnt", 1);

        SetLastVsOpponent(record, other, rank);
        SetLastVsOpponent(other, record, -rank);
        if ((string)state["vs_revenge"] == target)
            record["user_extra"]["recently_revenged_vs_uid"] = target;
        state["vs_revenge"] = string.Empty;
        return Json(Sync(record, now));
    }

    static void AddVsLog(JsonObject owner, JsonObject other, int rank, int reward, long now)
    {
        if (owner["vs_battle_log"] == null)
            owner["vs_battle_log"] = new JsonArray();
        owner["vs_battle_log"].AsArray().Insert(0, new JsonObject
        {
            ["log_id"] = Guid.NewGuid().ToString("N"),
            ["challenger_uid"] = other["user"]["uid"].DeepClone(),
            ["clear_rank"] = rank.ToString(CultureInfo.InvariantCulture),
            ["reward_type"] = "coins",
            ["reward_qty"] = reward.ToString(CultureInfo.InvariantCulture),
            ["created_at"] = now.ToString(CultureInfo.InvariantCulture),
        });
    }

    static void SetLastVsOpponent(JsonObject record, JsonObject other, int rank)
    {
        JsonObject extra = record["user_extra"].AsObject();
        JsonObject user = other["user"].AsObject();
        extra["recently_played_vs_uid"] = user["uid"].DeepClone();
        extra["recently_played_vs_user_nick_name"] = user["nick_name"].DeepClone();
        extra["recently_played_vs_user_profile_url"] = user["thumb_url"].DeepClone();
        extra["recently_played_vs_result"] = rank.ToString(CultureInfo.InvariantCulture);
        extra["recent_vs_user_reputation_score"] = user["reputation_score"].DeepClone();
    }

    /// <summary>
    /// The player's log, each row with the other player's figures of now (name, level, main
    /// commander, battles and wins); reading it marks its rows as seen.
    /// </summary>
    string VsBattleLog(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        record["new_vs_battle_log_cnt"] = "0";
        JsonArray rows = new JsonArray();
        foreach (JsonNode log in record["vs_battle_log"] as JsonArray ?? new JsonArray())
        {
            if (!players.TryGetValue((string)log["challenger_uid"], out JsonObject other))
                continue;
            JsonObject user = other["user"].AsObject();
            JsonArray commanders = other["my_team"]["commanders"].AsArray();
            JsonNode commander = commanders.FirstOrDefault(c => (string)c["main_unit"] == "1") ?? commanders[0];
            JsonObject row = log.DeepClone().AsObject();
            row["nick_name"] = user["nick_name"].DeepClone();
            row["profile_url"] = user["thumb_url"].DeepClone();
            row["reputation_score"] = user["reputation_score"].DeepClone();
            row["commander_id"] = commander["commander_id"].DeepClone();
            row["commander_exp"] = commander["exp"].DeepClone();
            row["vs_total_battle_cnt"] = user["vs_total_battle_cnt"].DeepClone();
            row["vs_win_cnt"] = user["vs_win_cnt"].DeepClone();
            rows.Add(row);
        }
        return Json(new JsonObject { ["vs_battle_log"] = rows });
    }

    /// <summary>
    /// log_id: a row of the player's log whose reward is still there; it goes to the money once.
    /// </summary>
    string GetRewardVsBattleLog(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode log = (record["vs_battle_log"] as JsonArray)?.FirstOrDefault(l => (string)l["log_id"] == q["log_id"]);
        if (log == null)
            return Error("404", "no battle " + q["log_id"]);
        if (Int(log["reward_qty"]) <= 0)
            return Error("409", "This reward was received already.");
        TakeVsReward(record, log);
        return Json(new JsonObject { ["user"] = User(record, Now()), ["money"] = Money(record, Now()) });
    }

    /// <summary>
    /// Every reward still in the log goes to the money and the log is emptied.
    /// </summary>
    string VsBattleLogClear(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        foreach (JsonNode log in record["vs_battle_log"] as JsonArray ?? new JsonArray())
            TakeVsReward(record, log);
        record["vs_battle_log"] = new JsonArray();
        record["new_vs_battle_log_cnt"] = "0";
        return Json(new JsonObject { ["user"] = User(record, Now()), ["money"] = Money(record, Now()) });
    }

    static void TakeVsReward(JsonObject record, JsonNode log)
    {
        Add(record["money"].AsObject(), (string)log["reward_type"], Int(log["reward_qty"]));
        log["reward_qty"] = "0";
    }
}
