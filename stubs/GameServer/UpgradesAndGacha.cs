// Stands in for the game's own server: unit and commander upgrades, unit unlocks and the commander, stage clear reward gachas.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// Prices are the level file's products, found by pr_id. A timed upgrade sets its level (unit_count,
/// level_&lt;stat&gt; or a commander's special_level) to the target at once and keeps its end in
/// state.upgrade_ends; answers give the seconds left as valid_after (-1 once it has passed), which is
/// how the game tells the effective level. A refused request answers err_code 320.
/// </summary>
public sealed partial class GameServer
{
    /// <summary>
    /// Every price of the level's products by pr_id: commanders' special levels, units' unlock, stock
    /// and stat prices, and the flat price lists.
    /// </summary>
    JsonObject Price(string prId)
    {
        JsonObject products = Level["products"].AsObject();
        IEnumerable<JsonNode> lists = products["commanders"].AsObject().Select(c => c.Value)
            .Concat(products["units"].AsObject().SelectMany(u => u.Value.AsObject().Select(p => p.Value)))
            .Concat(products.Where(p => p.Value["prices"] != null).Select(p => p.Value["prices"]));
        return lists.SelectMany(l => l.AsArray()).FirstOrDefault(p => (string)p["pr_id"] == prId)?.AsObject();
    }

    static string Refused(string message)
    {
        return Error("320", message);
    }

    /// <summary>
    /// Takes price from the coins or bills of the money row (commander_coupon from its count); false
    /// when there is not enough.
    /// </summary>
    static bool Pay(JsonObject record, string moneyType, long price)
    {
        JsonObject money = record["money"].AsObject();
        string key = moneyType == "commander_coupon" ? "commander_coupon_cnt" : moneyType;
        if (money[key] == null || Int(money[key]) < price)
            return false;
        money[key] = (Int(money[key]) - price).ToString(CultureInfo.InvariantCulture);
        return true;
    }

    static JsonObject UnitEntry(JsonObject record, string unitId)
    {
        return record["inventories"]["units"].AsArray().FirstOrDefault(u => (string)u["unit_id"] == unitId)?.AsObject();
    }

    JsonObject Ends(JsonObject record)
    {
        JsonObject state = record["state"].AsObject();
        return (state["upgrade_ends"] ?? (state["upgrade_ends"] = new JsonObject())).AsObject();
    }

    /// <summary>
    /// What a price upgrades: the inventory entry, its level field, its timer's key in upgrade_ends and
    /// the names of its valid_after and duration fields. Unit prices name their unit; a commander's
    /// special level is the inventory_id's, or else the first of that commander_id.
    /// </summary>
    bool Target(JsonObject record, JsonObject price, string inventoryId, out JsonObject entry, out string field, out string timer, out string suffix)
    {
        string category = (string)price["category"];
        entry = null;
        field = timer = suffix = null;
        if (category == "commander_special_level")
        {
            string commanderId = ((string)price["pr_id"]).Replace("_special_level_" + (string)price["level"], string.Empty);
            entry = record["inventories"]["commanders"].AsArray().Select(c => c.AsObject())
                .FirstOrDefault(c => (string)c["commander_id"] == commanderId && (inventoryId == null || (string)c["inventory_id"] == inventoryId));
            field = "special_level";
            suffix = string.Empty;
            timer = entry == null ? null : "commander/" + (string)entry["inventory_id"];
        }
        else if (category == "add_stock" || category.StartsWith("upgrade_"))
        {
            entry = UnitEntry(record, (string)price["unit_id"]);
            field = category == "add_stock" ? "unit_count" : "level_" + category.Substring("upgrade_".Length);
            suffix = "_" + field;
            timer = "unit/" + (string)price["unit_id"] + "/" + field;
        }
        return entry != null;
    }

    bool Running(JsonObject record, string timer, long now)
    {
        JsonNode end = Ends(record)[timer];
        return end != null && Int(end) > now;
    }

    /// <summary>
    /// Starts the timed upgrade to the price's level for its buy price: the level must be the one
    /// below and no upgrade of it running. A price without complete_time ends at once.
    /// </summary>
    string BuyUpgrade(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonObject price = Price(q["item_id"] ?? string.Empty);
        if (price == null || !Target(record, price, q["inventory_id"], out JsonObject entry, out string field, out string timer, out string suffix))
            return Refused("nothing to upgrade for " + q["item_id"]);
        long level = Int(price["level"]);
        if (Running(record, timer, now) || Int(entry[field]) != level - 1)
            return Refused(q["item_id"] + " can't be bought now");
        if (!Pay(record, (string)price["buy_money_type"], Int(price["buy_price"])))
            return Refused("not enough " + (string)price["buy_money_type"]);
        long duration = (long)double.Parse(price["complete_time"].ToString(), CultureInfo.InvariantCulture);
        entry[field] = level.ToString(CultureInfo.InvariantCulture);
        entry["duration" + suffix] = duration.ToString(CultureInfo.InvariantCulture);
        Ends(record)[timer] = (now + duration).ToString(CultureInfo.InvariantCulture);
        return Json(Sync(record, now));
    }

    /// <summary>
    /// Ends the running upgrade to the price's level at once for its complete price.
    /// </summary>
    string CompleteUpgrade(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonObject price = Price(q["item_id"] ?? string.Empty);
        if (price == null || (string)price["category"] == "commander_special_level")
        {
            // A commander's complete names no inventory: the one upgrading to that level.
            JsonObject commander = price == null ? null : record["inventories"]["commanders"].AsArray().Select(c => c.AsObject())
                .FirstOrDefault(c => Running(record, "commander/" + (string)c["inventory_id"], now) && (string)c["special_level"] == (string)price["level"]
                    && (string)price["pr_id"] == (string)c["commander_id"] + "_special_level_" + (string)price["level"]);
            if (commander == null)
                return Refused("no upgrade running for " + q["item_id"]);
            return Complete(record, price, "commander/" + (string)commander["inventory_id"], now);
        }
        if (!Target(record, price, null, out JsonObject entry, out string field, out string timer, out string _)
            || !Running(record, timer, now) || Int(entry[field]) != Int(price["level"]))
            return Refused("no upgrade running for " + q["item_id"]);
        return Complete(record, price, timer, now);
    }

    string Complete(JsonObject record, JsonObject price, string timer, long now)
    {
        if (!Pay(record, (string)price["complete_money_type"], Int(price["complete_price"])))
            return Refused("not enough " + (string)price["complete_money_type"]);
        Ends(record)[timer] = now.ToString(CultureInfo.InvariantCulture);
        return Json(Sync(record, now));
    }

    /// <summary>
    /// Unlocks a unit for its unlock price's complete price (what the unlock button shows): the unit
    /// is force unlocked, and joins the inventory with none of it when the player had no record of it.
    /// </summary>
    string BuyUnlock(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject price = Price(q["item_id"] ?? string.Empty);
        if (price == null || (string)price["category"] != "unlock")
            return Refused("no unlock " + q["item_id"]);
        string unitId = (string)price["unit_id"];
        JsonObject unit = UnitEntry(record, unitId);
        if (unit != null && (string)unit["force_unlocked"] == "1")
            return Refused(unitId + " is already unlocked");
        if (!Pay(record, (string)price["complete_money_type"], Int(price["complete_price"])))
            return Refused("not enough " + (string)price["complete_money_type"]);
        if (unit == null)
        {
            unit = new JsonObject { ["unit_id"] = unitId };
            foreach (string field in new[] { "unit_count", "level_attack_power", "level_attack_range", "level_defense", "level_fire_speed", "level_moving_speed" })
            {
                unit[field] = "0";
                unit["valid_after_" + field] = "-1";
                unit["duration_" + field] = "0";
            }
            record["inventories"]["units"].AsArray().Add(unit);
        }
        unit["force_unlocked"] = "1";
        return Json(Sync(record, Now()));
    }

    /// <summary>
    /// The inventories with each timer's valid_after as seconds from now, -1 once it has ended.
    /// </summary>
    JsonObject Inventories(JsonObject record, long now)
    {
        JsonObject inventories = record["inventories"].DeepClone().AsObject();
        foreach (KeyValuePair<string, JsonNode> end in Ends(record))
        {
            string[] key = end.Key.Split('/');
            JsonNode entry = key[0] == "commander"
                ? inventories["commanders"].AsArray().FirstOrDefault(c => (string)c["inventory_id"] == key[1])
                : inventories["units"].AsArray().FirstOrDefault(u => (string)u["unit_id"] == key[1]);
            if (entry != null)
                entry[key[0] == "commander" ? "valid_after" : "valid_after_" + key[2]] = Math.Max(-1, Int(end.Value) - now).ToString(CultureInfo.InvariantCulture);
        }
        return inventories;
    }

    /// <summary>
    /// The commander pick. Without comm1 and comm2 it takes a commander coupon and deals three
    /// different commanders of the level's commander_db; the first joins the player and the two others
    /// are kept for a second pick. With them (the two kept) and item_id the second pick's price, it
    /// takes that price and one of the two joins. gacha_commander lists the one that joined first.
    /// </summary>
    string BuyCommander(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject state = record["state"].AsObject();
        List<string> dealt;
        if (string.IsNullOrEmpty(q["comm1"]))
        {
            if (!Pay(record, "commander_coupon", 1))
                return Refused("no commander coupon");
            dealt = Level["commander_db"].AsArray().Select(c => (string)c["commander_id"]).OrderBy(c => Random.Shared.Next()).Take(3).ToList();
            state["gacha_commander_left"] = new JsonArray(dealt.Skip(1).Select(c => (JsonNode)c).ToArray());
        }
        else
        {
            JsonArray left = state["gacha_commander_left"] as JsonArray;
            JsonObject price = Price(q["item_id"] ?? string.Empty);
            if (left == null || left.Count != 2 || (string)left[0] != q["comm1"] || (string)left[1] != q["comm2"]
                || price == null || (string)price["category"] != "commander_second_pick")
                return Refused("no second pick");
            if (!Pay(record, (string)price["buy_money_type"], Int(price["buy_price"])))
                return Refused("not enough " + (string)price["buy_money_type"]);
            dealt = left.Select(c => (string)c).OrderBy(c => Random.Shared.Next()).ToList();
            state.Remove("gacha_commander_left");
        }

        JsonArray commanders = record["inventories"]["commanders"].AsArray();
        string inventoryId = (commanders.Select(c => Int(c["inventory_id"])).DefaultIfEmpty(0).Max() + 1).ToString(CultureInfo.InvariantCulture);
        commanders.Add(new JsonObject
        {
            ["inventory_id"] = inventoryId, ["commander_id"] = dealt[0], ["exp"] = "0", ["special_level"] = "0",
            ["valid_after"] = "-1", ["duration"] = "0", ["skills"] = new JsonArray(), ["recipes"] = new JsonArray(), ["selected"] = "0",
        });
        JsonObject answer = Sync(record, Now());
        answer["gacha_commander"] = new JsonArray(dealt.Select(c => (JsonNode)c).ToArray());
        answer["new_commander_inventory_id"] = inventoryId;
        return Json(answer);
    }

    /// <summary>
    /// Once per game_id: three different rewards of the level's rewards table are dealt, drawn by
    /// gacha_rate among the money rewards and the items that stage_reward_map gives level_id; the
    /// first is added to the player (coins, bills, a commander coupon or an inventory item).
    /// </summary>
    string GetStageClearReward(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string gameId = q["game_id"] ?? string.Empty;
        JsonObject state = record["state"].AsObject();
        JsonArray taken = (state["stage_clear_rewards"] ?? (state["stage_clear_rewards"] = new JsonArray())).AsArray();
        if (gameId.Length == 0 || taken.Any(id => (string)id == gameId))
            return Refused("no reward for game " + gameId);

        JsonNode map = Level["stage_reward_map"]["$content"].AsArray().FirstOrDefault(m => (string)m["level_id"] == q["level_id"]);
        List<JsonNode> items = map == null ? new List<JsonNode>() : map["item_id"].AsArray().ToList();
        List<JsonObject> pool = Level["rewards"].AsArray().Select(r => r.AsObject())
            .Where(r => (string)r["reward_type"] != "item" || items.Any(i => (string)i == (string)r["item_code"])).ToList();
        List<JsonObject> dealt = new List<JsonObject>();
        while (dealt.Count < 3 && pool.Count > 0)
        {
            double roll = Random.Shared.NextDouble() * pool.Sum(r => (double)r["gacha_rate"]);
            JsonObject drawn = pool.First(r => (roll -= (double)r["gacha_rate"]) < 0 || r == pool.Last());
            dealt.Add(drawn);
            pool.Remove(drawn);
        }
        taken.Add(gameId);

        JsonObject reward = dealt[0];
        string type = (string)reward["reward_type"];
        long qty = Int(reward["qty"]);
        JsonObject money = record["money"].AsObject();
        if (type == "item")
        {
            JsonArray owned = record["inventory_items"]["items"].AsArray();
            JsonNode item = owned.FirstOrDefault(i => (string)i["item_id"] == (string)reward["item_code"]);
            if (item == null)
                owned.Add(new JsonObject { ["item_id"] = (string)reward["item_code"], ["cnt"] = qty, ["time"] = 0 });
            else
                item["cnt"] = Int(item["cnt"]) + qty;
        }
        else
        {
            string key = type == "commander_coupon" ? "commander_coupon_cnt" : type;
            money[key] = (Int(money[key]) + qty).ToString(CultureInfo.InvariantCulture);
        }
        JsonObject answer = Sync(record, Now());
        answer["gacha_stage_reward"] = new JsonArray(dealt.Select(r => (JsonNode)(string)r["pr_id"]).ToArray());
        return Json(answer);
    }
}
