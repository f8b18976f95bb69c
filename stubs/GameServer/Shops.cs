// Stands in for the game's own server: the shops (coins and tickets for gold bars, gold bars for real money, commander coupons, instructors, team slots) and the item shop (items, skills, equipping).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// Every price comes from the level file (shop_coin, shop_ticket, shop_bill, item_price,
/// skills_upgrade_price, products), the team slots' from the seed's settings (the level has none).
/// A purchase the player can't pay for is refused with err_code 301; what is bought goes to the
/// record: money, user (tickets, instructor_cnt, team_slot_cnt), items (skill levels, equipped
/// items as "1"/"0") and state.item_stock (items bought and not yet used).
/// </summary>
public sealed partial class GameServer
{
    /// <summary>
    /// from and to are "QTY_TYPE", e.g. from=10_bills, to=1000_coins or to=5_tickets: one product of
    /// the level's shop_coin or shop_ticket, paid in gold bars.
    /// </summary>
    string Exchange(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string[] from = (q["from"] ?? string.Empty).Split('_');
        string[] to = (q["to"] ?? string.Empty).Split('_');
        if (from.Length != 2 || to.Length != 2 || from[1] != "bills" || (to[1] != "coins" && to[1] != "tickets"))
            return Error("400", "no such exchange");
        JsonArray products = Level[to[1] == "coins" ? "shop_coin" : "shop_ticket"]["products"].AsArray();
        if (!products.Any(p => (string)p["qty"] == to[0] && (string)p["price_in_bills"] == from[0]))
            return Error("400", "no such product: " + q["to"] + " for " + q["from"]);

        long now = Now();
        if (!Spend(record, "bills", Int(from[0])))
            return NotEnough("bills");
        if (to[1] == "coins")
        {
            Add(record["money"].AsObject(), "coins", Int(to[0]));
        }
        else
        {
            ChargeTickets(record, now);
            Add(record["user"].AsObject(), "tickets", Int(to[0]));
        }
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    /// <summary>
    /// An item of item_price (count of them, in its price_type), or the next level of a skill of
    /// skills_upgrade_price, asked for as "PR_ID_LEVEL".
    /// </summary>
    string Buy(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string itemId = q["item_id"] ?? string.Empty;
        string moneyType = q["money_type"];
        int.TryParse(q["count"], out int count);
        JsonObject items = record["items"].AsObject();

        JsonNode item = Level["item_price"].AsArray().FirstOrDefault(p => (string)p["pr_id"] == itemId);
        if (item != null)
        {
            if ((string)item["price_type"] != moneyType || count < 1)
                return Error("400", "wrong price for " + itemId);
            if (!Spend(record, moneyType, Int(item["price"]) * count))
                return NotEnough(moneyType);
            Add(record["state"]["item_stock"].AsObject(), itemId, count);
        }
        else
        {
            JsonNode skill = Level["skills_upgrade_price"].AsArray().FirstOrDefault(p => itemId.StartsWith((string)p["pr_id"] + "_", StringComparison.Ordinal));
            if (skill == null)
                return Error("404", "unknown item " + itemId);
            string skillId = (string)skill["pr_id"];
            JsonArray prices = skill["prices"].AsArray();
            long next = (items[skillId] == null ? 0 : Int(items[skillId])) + 1;
            if (itemId != skillId + "_" + next || next > prices.Count || (string)skill["price_type"] != moneyType)
                return Error("400", itemId + " is not the next level of " + skillId);
            if (!Spend(record, moneyType, Int(prices[(int)next - 1])))
                return NotEnough(moneyType);
            items[skillId] = next.ToString(CultureInfo.InvariantCulture);
        }
        long now = Now();
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now), ["items"] = items.DeepClone() });
    }

    /// <summary>
    /// Each item of item_price named in the query is equipped (=1) or not (=0) for the next game;
    /// only an item in stock can be equipped.
    /// </summary>
    string SelectItem(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject items = record["items"].AsObject();
        JsonObject stock = record["state"]["item_stock"].AsObject();
        foreach (JsonNode item in Level["item_price"].AsArray())
        {
            string itemId = (string)item["pr_id"];
            string selected = q[itemId];
            if (selected == "1" && (stock[itemId] == null || Int(stock[itemId]) < 1))
                return Error("302", "no " + itemId + " in stock");
            if (selected == "1" || selected == "0")
                items[itemId] = selected;
        }
        return Json(new JsonObject { ["items"] = items.DeepClone() });
    }

    /// <summary>
    /// Starts a gold bar purchase of a product of the level's shop_bill for that os: the purchase
    /// waits, under its purchase_id, until it is verified or cancelled. product_name is the store's
    /// product id.
    /// </summary>
    string TryToPurchase(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        if (GoldBarProduct(q["os"], q["pr_id"]) == null)
            return Error("404", "unknown product " + q["pr_id"]);
        JsonObject purchases = record["state"]["purchases"].AsObject();
        string purchaseId = (purchases.Count + 1).ToString(CultureInfo.InvariantCulture);
        purchases[purchaseId] = new JsonObject { ["pr_id"] = q["pr_id"], ["status"] = "pending" };
        return Json(new JsonObject { ["purchase_id"] = purchaseId, ["product_name"] = q["pr_id"] });
    }

    /// <summary>
    /// The store did not take the money: the waiting purchases of that product are cancelled.
    /// </summary>
    string Refund(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        foreach (JsonNode purchase in record["state"]["purchases"].AsObject().Select(p => p.Value))
        {
            if ((string)purchase["pr_id"] == q["product_name"] && (string)purchase["status"] == "pending")
                purchase["status"] = "cancelled";
        }
        return Json(new JsonObject { ["money"] = Money(record, Now()) });
    }

    /// <summary>
    /// The store took the money: a waiting purchase of that product becomes verified once and adds
    /// the product's qty of gold bars. The store's receipt is not checked.
    /// </summary>
    string VerifyPurchase(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode purchase = record["state"]["purchases"][q["purchase_id"] ?? string.Empty];
        if (purchase == null || (string)purchase["status"] != "pending" || (string)purchase["pr_id"] != q["pr_id"])
            return Error("400", "no waiting purchase " + q["purchase_id"] + " of " + q["pr_id"]);
        purchase["status"] = "verified";
        Add(record["money"].AsObject(), "bills", Int(GoldBarProduct(q["os"], q["pr_id"])["qty"]));
        long now = Now();
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    string BuyCommanderCoupon(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonNode price = Level["products"]["commander_coupons"]["prices"].AsArray().FirstOrDefault(p => (string)p["pr_id"] == q["item_id"]);
        int.TryParse(q["count"], out int count);
        if (price == null || count < 1)
            return Error("404", "unknown product " + q["item_id"]);
        if (!Spend(record, (string)price["buy_money_type"], Int(price["buy_price"]) * count))
            return NotEnough((string)price["buy_money_type"]);
        Add(record["money"].AsObject(), "commander_coupon_cnt", count);
        long now = Now();
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    string BuyInstructor(NameValueCollection q)
    {
        return BuyNext(q, Level["products"]["instructors"]["prices"].AsArray(), "instructor_cnt");
    }

    string BuyTeamSlot(NameValueCollection q)
    {
        return BuyNext(q, settings["team_slot_prices"].AsArray(), "team_slot_cnt");
    }

    /// <summary>
    /// One more of what the user row counts in countKey: only the price whose level is the count
    /// plus one can be bought.
    /// </summary>
    string BuyNext(NameValueCollection q, JsonArray prices, string countKey)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject user = record["user"].AsObject();
        string next = (Int(user[countKey]) + 1).ToString(CultureInfo.InvariantCulture);
        JsonNode price = prices.FirstOrDefault(p => p["level"].ToString() == next);
        if (price == null || (string)price["pr_id"] != q["item_id"])
            return Error("400", q["item_id"] + " is not the next one to buy");
        if (!Spend(record, (string)price["buy_money_type"], Int(price["buy_price"])))
            return NotEnough((string)price["buy_money_type"]);
        user[countKey] = next;
        long now = Now();
        return Json(new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) });
    }

    JsonNode GoldBarProduct(string os, string prId)
    {
        JsonArray products = Level["shop_bill"][os ?? string.Empty] as JsonArray;
        return products?.FirstOrDefault(p => (string)p["key"] == prId);
    }

    /// <summary>
    /// Takes price from the money of that type (coins or bills); false, and nothing taken, when
    /// the player has less.
    /// </summary>
    static bool Spend(JsonObject record, string moneyType, long price)
    {
        JsonObject money = record["money"].AsObject();
        if ((moneyType != "coins" && moneyType != "bills") || Int(money[moneyType]) < price)
            return false;
        Add(money, moneyType, -price);
        return true;
    }

    static void Add(JsonObject row, string key, long delta)
    {
        row[key] = ((row[key] == null ? 0 : Int(row[key])) + delta).ToString(CultureInfo.InvariantCulture);
    }

    static string NotEnough(string moneyType)
    {
        return Error("301", "not enough " + moneyType);
    }
}
