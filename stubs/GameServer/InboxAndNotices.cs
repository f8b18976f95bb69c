// Stands in for the game's own server: the inbox (accepting one mail or all) and the daily login reward.
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// A mail of the record's mailbox carries the keys that the game reads (id, msg, sender "0" for
/// the game team, show_always, accepted) and the gift that accepting it adds (gift_type coins,
/// bills or tickets, and gift_qty). An accepted mail leaves the mailbox, unless show_always is
/// "1": then it stays, marked accepted, and gives nothing more.
/// </summary>
public sealed partial class GameServer
{
    string AcceptMail(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonArray mailbox = record["mailbox"].AsArray();
        JsonNode mail = mailbox.FirstOrDefault(m => (string)m["id"] == q["mail_cd"] && (string)m["accepted"] != "1");
        if (mail == null)
            return Error("404", "no mail " + q["mail_cd"]);
        Accept(record, mail, now);
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    string AcceptAllMails(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        foreach (JsonNode mail in record["mailbox"].AsArray().Where(m => (string)m["accepted"] != "1").ToList())
            Accept(record, mail, now);
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    void Accept(JsonObject record, JsonNode mail, long now)
    {
        AddGift(record, (string)mail["gift_type"], Int(mail["gift_qty"]), now);
        if ((string)mail["show_always"] == "1")
            mail["accepted"] = "1";
        else
            record["mailbox"].AsArray().Remove(mail);
    }

    /// <summary>
    /// The first login of a UTC day gives the reward of that day of the stamp cycle: the entry
    /// (login_continued - 1) mod the length of settings.daily_rewards, as the daily stamp shows it
    /// from the level's daily_rewards_popup.
    /// </summary>
    void GiveDailyReward(JsonObject record, long now)
    {
        JsonArray rewards = settings["daily_rewards"].AsArray();
        JsonNode reward = rewards[(int)((Int(record["user"]["login_continued"]) - 1) % rewards.Count)];
        AddGift(record, (string)reward["type"], Int(reward["qty"]), now);
    }
}
