// Stands in for the game's server: a story stage's start (a ticket spent) and its end (the reward and the clear log).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    /// <summary>
    /// Spends one ticket and opens a game: game_id (sent back by end_game) and help_log ("1" when
    /// a helper's uid came along, which the help log keeps), with the whole record. No ticket
    /// left: error 301.
    /// </summary>
    string StartGame(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        ChargeTickets(record, now);
        JsonObject user = record["user"].AsObject();
        long tickets = Int(user["tickets"]);
        if (tickets <= 0)
            return Error("301", "no ticket left");
        user["tickets"] = (tickets - 1).ToString(CultureInfo.InvariantCulture);
        string gameId = Guid.NewGuid().ToString("N");
        record["state"]["game_id"] = gameId;
        // A friend's commander that comes along is kept in the help log.
        if (!string.IsNullOrEmpty(q["help_uid"]))
        {
            if (record["help_log"] == null)
                record["help_log"] = new JsonArray();
            record["help_log"].AsArray().Add(new JsonObject { ["help_id"] = q["help_uid"] });
        }

        JsonObject answer = Sync(record, now);
        answer["game_id"] = gameId;
        answer["help_log"] = string.IsNullOrEmpty(q["help_uid"]) ? "0" : "1";
        return Json(answer);
    }

    /// <summary>
    /// Ends the game that start_game opened (once): the coins go to the money, the exp to the
    /// player (reputation_score) and to the selected commander, a play is counted, the stage
    /// becomes the last one played and its clear log keeps the best score and rank; clear_rank -1
    /// is a stage played but not cleared (the next stage opens on a clear).
    /// </summary>
    string EndGame(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        if (!IsOpenGame(record, q))
            return Error("302", "unknown game " + q["game_id"]);
        PayGame(record, q);
        int score = int.Parse(q["score"], CultureInfo.InvariantCulture);
        int rank = int.Parse(q["clear_rank"], CultureInfo.InvariantCulture);
        record["user_extra"]["recently_played_level_id"] = q["level_id"];

        JsonArray logs = record["stage_clear_log"].AsArray();
        JsonObject log = logs.Select(l => l.AsObject()).FirstOrDefault(l => (string)l["area_id"] == q["area_id"] && (string)l["level_id"] == q["level_id"]);
        if (log == null)
        {
            log = new JsonObject { ["area_id"] = q["area_id"], ["level_id"] = q["level_id"], ["best_score"] = "0", ["clear_cnt"] = "0", ["clear_rank"] = "-1" };
            logs.Add(log);
        }
        if (rank != -1)
        {
            Add(log, "clear_cnt", 1);
            log["best_score"] = Math.Max(score, Int(log["best_score"])).ToString(CultureInfo.InvariantCulture);
            log["clear_rank"] = Math.Max(rank, Int(log["clear_rank"])).ToString(CultureInfo.InvariantCulture);
        }
        return Json(Sync(record, Now()));
    }

    // True while game_id is the game that start_game opened and no end has closed yet.
    static bool IsOpenGame(JsonObject record, NameValueCollection q)
    {
        return !string.IsNullOrEmpty(q["game_id"]) && (string)record["state"]["game_id"] == q["game_id"];
    }

    /// <summary>
    /// Closes the open game and pays it: the coins go to the money, the exp to the player
    /// (reputation_score) and to the selected commander, and a play is counted.
    /// </summary>
    static void PayGame(JsonObject record, NameValueCollection q)
    {
        record["state"].AsObject().Remove("game_id");
        int exp = int.Parse(q["exp"], CultureInfo.InvariantCulture);
        Add(record["money"].AsObject(), "coins", int.Parse(q["coin"], CultureInfo.InvariantCulture));
        JsonObject user = record["user"].AsObject();
        Add(user, "reputation_score", exp);
        Add(user, "time_played", 1);
        JsonNode commander = record["inventories"]["commanders"].AsArray().FirstOrDefault(c => (string)c["selected"] == "1");
        if (commander != null)
            Add(commander.AsObject(), "exp", exp);
    }
}
