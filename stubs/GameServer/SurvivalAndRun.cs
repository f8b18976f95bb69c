// Stands in for the game's server: the end of a survival or run game (its reward and the week's best score of the mode).
using System.Collections.Specialized;
using System.Globalization;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    string EndSurvivalGame(NameValueCollection q)
    {
        return EndModeGame(q, "survival", "kill_cnt");
    }

    string EndRunGame(NameValueCollection q)
    {
        return EndModeGame(q, "run", "kill_cnt", "distance");
    }

    /// <summary>
    /// Ends the game that start_game opened (once): the coins go to the money, the exp to the
    /// player (reputation_score) and to the selected commander, a play is counted; a score above
    /// the week's score of the mode (WeekScores) replaces it, with the game's own figures
    /// (survival_kill_cnt; run_kill_cnt and run_distance). Answers the whole record.
    /// </summary>
    string EndModeGame(NameValueCollection q, string mode, params string[] figures)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        if (!IsOpenGame(record, q))
            return Error("302", "unknown game " + q["game_id"]);
        PayGame(record, q);
        long now = Now();
        int score = int.Parse(q["score"], CultureInfo.InvariantCulture);

        JsonObject scores = WeekScores(record, now);
        if (score > Int(scores[mode]))
        {
            scores[mode] = score.ToString(CultureInfo.InvariantCulture);
            foreach (string figure in figures)
                scores[mode + "_" + figure] = int.Parse(q[figure], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        return Json(Sync(record, now));
    }
}
