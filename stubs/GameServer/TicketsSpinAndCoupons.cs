// Stands in for the game's own server: the spin wheel and the coupons (tickets come with every user row, see ChargeTickets).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    static readonly Random spinRandom = new Random();

    /// <summary>
    /// One spin: free when the free spin's time has come (it then comes again free_interval
    /// seconds later), otherwise paid with the level's spin_price in coins. The prize is drawn by
    /// weight from seed.json's spin_wheel prizes and added; gacha.image is its face on the wheel
    /// (1 to 8) and gacha.msg the text shown.
    /// </summary>
    string SpinWheel(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonObject wheel = seed["spin_wheel"].AsObject();
        JsonObject state = record["state"].AsObject();
        JsonObject money = record["money"].AsObject();
        if (Int(state["free_coupon_at"]) <= now)
        {
            state["free_coupon_at"] = (now + Int(wheel["free_interval"])).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            long price = Int(JsonNode.Parse(levelText)["level"]["spin_price"]);
            if (Int(money["coins"]) < price)
                return Error("400", "Not enough coins for a spin.");
            money["coins"] = (Int(money["coins"]) - price).ToString(CultureInfo.InvariantCulture);
        }

        JsonArray prizes = wheel["prizes"].AsArray();
        long roll = spinRandom.NextInt64(prizes.Sum(p => Int(p["weight"])));
        JsonNode prize = prizes.First(p => (roll -= Int(p["weight"])) < 0);
        AddGift(record, (string)prize["reward_type"], Int(prize["reward_value"]), now);

        return Json(new JsonObject
        {
            ["gacha"] = new JsonObject { ["image"] = prize["image"].DeepClone(), ["msg"] = Localized(prize["msg"], q["lang"]) },
            ["user"] = User(record, now),
            ["money"] = Money(record, now),
        });
    }

    /// <summary>
    /// A code of seed.json's coupons gives its reward once to each player; coupon_ret.msg says
    /// what happened (given, already used or unknown).
    /// </summary>
    string CouponInput(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        string code = q["coupon_code"] ?? string.Empty;
        JsonObject coupons = seed["coupons"].AsObject();
        JsonNode coupon = coupons["codes"].AsArray().FirstOrDefault(c => (string)c["code"] == code);
        JsonObject state = record["state"].AsObject();
        if (state["used_coupons"] == null)
            state["used_coupons"] = new JsonArray();
        JsonArray used = state["used_coupons"].AsArray();

        JsonNode msg;
        if (coupon == null)
            msg = coupons["unknown_msg"];
        else if (used.Any(c => (string)c == code))
            msg = coupons["used_msg"];
        else
        {
            used.Add(code);
            AddGift(record, (string)coupon["reward_type"], Int(coupon["reward_value"]), now);
            msg = coupon["msg"];
        }

        return Json(new JsonObject
        {
            ["coupon_ret"] = new JsonObject { ["msg"] = Localized(msg, q["lang"]) },
            ["user"] = User(record, now),
            ["money"] = Money(record, now),
        });
    }
}
