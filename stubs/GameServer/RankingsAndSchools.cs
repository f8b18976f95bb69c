// Stands in for the game's own server: the rankings of each mode (this week's and last week's) and the schools with their rankings.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// A player's scores of the week (the tournament round of World) are the record's scores:
/// survival (with survival_kill_cnt), run (with run_kill_cnt and run_distance) and vs (the battle
/// points); the end of a mode's game writes them through WeekScores, which first starts a new week
/// when the round has moved on: the scores become lastweek_scores (when they were last round's)
/// and start again from 0. A stage's score is its best_score in stage_clear_log.
/// A ranking answers ranking_info.rankings, one row a player as BRANELORLeaderboard reads it
/// (the score as best_score, and as battle_point for vs), ranking_info.my_extra (the player's own
/// row) and world. Category friends ranks the players named friend_1, friend_2... (the game
/// names the player too); category all ranks every player with a score, and the player.
/// </summary>
public sealed partial class GameServer
{
    string LevelRanking(NameValueCollection q)
    {
        string level = q["level_id"] ?? string.Empty;
        return Ranking(q, record =>
        {
            JsonNode log = record["stage_clear_log"].AsArray().FirstOrDefault(l => (string)l["level_id"] == level);
            return log == null ? null : RankingRow(record, Int(log["best_score"]), log["clear_rank"]);
        });
    }

    string SurvivalRanking(NameValueCollection q)
    {
        return Ranking(q, record => ModeRow(record, "survival"));
    }

    string RunRanking(NameValueCollection q)
    {
        return Ranking(q, record => ModeRow(record, "run"));
    }

    string PvpRanking(NameValueCollection q)
    {
        return Ranking(q, record =>
        {
            JsonObject row = ModeRow(record, "vs");
            row["battle_point"] = row["best_score"].DeepClone();
            return row;
        });
    }

    string Ranking(NameValueCollection q, Func<JsonObject, JsonObject> rowOf)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject me))
            return NotLoggedIn(q);
        bool friendsOnly = q["category"] == "friends";
        IEnumerable<JsonObject> ranked = players.Values;
        if (friendsOnly)
        {
            List<string> friends = new List<string>();
            for (int i = 1; q["friend_" + i] != null; i++)
                friends.Add(q["friend_" + i]);
            ranked = friends.Distinct().Where(players.ContainsKey).Select(uid => players[uid]);
        }
        JsonArray rows = Ranked(ranked
            .Select(record => (record, row: rowOf(record) ?? RankingRow(record, 0, null)))
            .Where(r => friendsOnly || r.record == me || Int(r.row["best_score"]) > 0)
            .Select(r => r.row));
        JsonObject mine = rowOf(me) ?? RankingRow(me, 0, null);
        return Json(new JsonObject
        {
            ["ranking_info"] = new JsonObject { ["rankings"] = rows, ["my_extra"] = new JsonArray(mine) },
            ["world"] = World(Now()),
        });
    }

    static JsonArray Ranked(IEnumerable<JsonObject> rows)
    {
        return new JsonArray(rows.OrderByDescending(row => Int(row["best_score"])).ToArray<JsonNode>());
    }

    JsonObject ModeRow(JsonObject record, string mode)
    {
        JsonObject scores = WeekScores(record, Now());
        JsonObject row = RankingRow(record, Int(scores[mode]), null);
        row["kill_cnt"] = (scores[mode + "_kill_cnt"] ?? "0").DeepClone();
        row["distance"] = (scores[mode + "_distance"] ?? "0").DeepClone();
        return row;
    }

    /// <summary>
    /// The keys that BRANELORLeaderboard.getSocialUser reads, numbers as strings; the name and
    /// thumbnail as the game sent them (encrypted), the commander the team's main one.
    /// </summary>
    static JsonObject RankingRow(JsonObject record, long score, JsonNode clearRank)
    {
        JsonObject user = record["user"].AsObject();
        JsonArray commanders = record["my_team"]["commanders"].AsArray();
        JsonNode commander = commanders.FirstOrDefault(c => (string)c["main_unit"] == "1") ?? commanders[0];
        JsonObject row = new JsonObject
        {
            ["uid"] = user["uid"].DeepClone(),
            ["nick_name"] = user["nick_name"].DeepClone(),
            ["thumb_url"] = user["thumb_url"].DeepClone(),
            ["reputation_score"] = user["reputation_score"].DeepClone(),
            ["allow_send_ticket"] = user["allow_send_ticket"].DeepClone(),
            ["best_score"] = score.ToString(CultureInfo.InvariantCulture),
            ["commander_id"] = commander["commander_id"].DeepClone(),
            ["exp"] = commander["exp"].DeepClone(),
            ["special_level"] = commander["special_level"].DeepClone(),
            ["total_battle_cnt"] = user["vs_total_battle_cnt"].DeepClone(),
            ["win_cnt"] = user["vs_win_cnt"].DeepClone(),
        };
        if (clearRank != null)
            row["clear_rank"] = clearRank.DeepClone();
        return row;
    }

    /// <summary>
    /// The record's scores of this week; a record of an earlier week first keeps them as
    /// lastweek_scores (only when that week was the last one) and starts again from 0.
    /// </summary>
    public JsonObject WeekScores(JsonObject record, long now)
    {
        string round = (string)World(now)["round"];
        JsonObject state = record["state"].AsObject();
        string kept = (string)state["scores_round"] ?? round;
        if (kept != round)
        {
            record["lastweek_scores"] = Int(kept) == Int(round) - 1 ? record["scores"].DeepClone() : seed["new_player"]["scores"].DeepClone();
            record["scores"] = seed["new_player"]["scores"].DeepClone();
        }
        state["scores_round"] = round;
        return record["scores"].AsObject();
    }

    /// <summary>
    /// A tournament score: the sum of a week's scores of the three modes.
    /// </summary>
    static long Total(JsonNode scores)
    {
        return Int(scores["survival"]) + Int(scores["run"]) + Int(scores["vs"]);
    }

    /// <summary>
    /// Home answers lastweek_rankings, last week's tournament (every player with a score, ranked
    /// by the total, as best_score) to a player who was already there before this week.
    /// </summary>
    void AddLastweekRankings(JsonObject record, JsonObject answer, long now)
    {
        WeekScores(record, now);
        string round = (string)World(now)["round"];
        if (Int(record["state"]["since_round"] ?? round) >= Int(round))
            return;
        foreach (JsonObject player in players.Values)
            WeekScores(player, now);
        answer["lastweek_rankings"] = Ranked(players.Values
            .Where(player => player["lastweek_scores"] != null && Total(player["lastweek_scores"]) > 0)
            .Select(player => RankingRow(player, Total(player["lastweek_scores"]), null)));
    }

    // The provinces (sido) that have schools of the grade, each as {id, name}.
    string SchoolSido(NameValueCollection q)
    {
        HashSet<string> sido = new HashSet<string>(Schools(q["grade"]).Select(s => (string)Sigungu(s)["sido"]));
        return SchoolList(seed["schools"]["sido"].AsArray().Where(s => sido.Contains((string)s["id"])));
    }

    // The districts (sigungu) of the province that have schools of the grade.
    string SchoolSigungu(NameValueCollection q)
    {
        HashSet<string> sigungu = new HashSet<string>(Schools(q["grade"]).Select(s => (string)s["sigungu"]));
        return SchoolList(seed["schools"]["sigungu"].AsArray().Where(s => (string)s["sido"] == q["sido"] && sigungu.Contains((string)s["id"])));
    }

    // The schools of the grade in the district.
    string SchoolInfo(NameValueCollection q)
    {
        return SchoolList(Schools(q["grade"]).Where(s => (string)s["sigungu"] == q["sigungu"]));
    }

    /// <summary>
    /// The player joins the school (of that grade): user.school_id, answered with the user row.
    /// </summary>
    string AddSchool(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode school = Schools(q["grade"]).FirstOrDefault(s => (string)s["id"] == q["school_id"]);
        if (school == null)
            return Error("404", "no school " + q["school_id"] + " of grade " + q["grade"]);
        record["user"]["school_id"] = school["id"].DeepClone();
        return Json(new JsonObject { ["user"] = User(record, Now()) });
    }

    /// <summary>
    /// The schools of the player's own district, ranked by score: the sum of their players'
    /// tournament scores of the week.
    /// </summary>
    string SchoolLocalRanking(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode mine = seed["schools"]["list"].AsArray().FirstOrDefault(s => (string)s["id"] == (string)record["user"]["school_id"]);
        if (mine == null)
            return Error("404", "no school");
        return SchoolRanking(seed["schools"]["list"].AsArray().Where(s => (string)s["sigungu"] == (string)mine["sigungu"]), false);
    }

    /// <summary>
    /// The top schools of the whole country: those with a score, ranked.
    /// </summary>
    string SchoolGlobalRanking(NameValueCollection q)
    {
        if (!players.ContainsKey(q["uid"] ?? string.Empty))
            return NotLoggedIn(q);
        return SchoolRanking(seed["schools"]["list"].AsArray(), true);
    }

    string SchoolRanking(IEnumerable<JsonNode> schools, bool scoredOnly)
    {
        long now = Now();
        JsonArray rankings = new JsonArray(schools
            .Select(s => new
            {
                school = s,
                score = players.Values.Where(p => (string)p["user"]["school_id"] == (string)s["id"]).Sum(p => Total(WeekScores(p, now))),
            })
            .Where(s => !scoredOnly || s.score > 0)
            .OrderByDescending(s => s.score)
            .Select(s => new JsonObject
            {
                ["school_id"] = s.school["id"].DeepClone(),
                ["school_name"] = s.school["name"].DeepClone(),
                ["score"] = s.score.ToString(CultureInfo.InvariantCulture),
            })
            .ToArray<JsonNode>());
        return Json(new JsonObject { ["rankings"] = rankings });
    }

    IEnumerable<JsonNode> Schools(string grade)
    {
        return seed["schools"]["list"].AsArray().Where(s => (string)s["grade"] == grade);
    }

    JsonNode Sigungu(JsonNode school)
    {
        return seed["schools"]["sigungu"].AsArray().First(g => (string)g["id"] == (string)school["sigungu"]);
    }

    static string SchoolList(IEnumerable<JsonNode> entries)
    {
        return Json(new JsonObject
        {
            ["list"] = new JsonArray(entries.Select(e => new JsonObject { ["id"] = e["id"].DeepClone(), ["name"] = e["name"].DeepClone() }).ToArray<JsonNode>()),
        });
    }
}
