// Stands in for the game's server: the team APIs, each applied to the player's mission teams or versus team.
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// The player's teams live in the record as the login answers them: inventories.mission_teams
/// (inventory_id, team_name, commander_inventory_id, units as unit ids, active "1" on one team) and
/// my_team, the versus team (commanders with main_unit "1" on the leader, units with unit_count
/// and the levels of the player's units). Each API answers the part it changed, under the login's
/// key, for GameProgressManager.syncResult.
/// </summary>
public sealed partial class GameServer
{
    const int UnitsPerMissionTeam = 5;

    static JsonObject Inventories(JsonObject record)
    {
        return new JsonObject { ["inventories"] = record["inventories"].DeepClone() };
    }

    static JsonObject ActiveMissionTeam(JsonObject record)
    {
        return record["inventories"]["mission_teams"].AsArray().Select(t => t.AsObject()).FirstOrDefault(t => (string)t["active"] == "1");
    }

    static JsonObject OwnedCommander(JsonObject record, string inventoryId)
    {
        return record["inventories"]["commanders"].AsArray().Select(c => c.AsObject()).FirstOrDefault(c => (string)c["inventory_id"] == inventoryId);
    }

    static JsonObject OwnedUnit(JsonObject record, string unitId)
    {
        return record["inventories"]["units"].AsArray().Select(u => u.AsObject()).FirstOrDefault(u => (string)u["unit_id"] == unitId);
    }

    /// <summary>
    /// The owned commander becomes the selected one and the active mission team's commander.
    /// </summary>
    static string SelectCommander(JsonObject record, JsonObject commander)
    {
        foreach (JsonNode c in record["inventories"]["commanders"].AsArray())
            c["selected"] = c == commander ? "1" : "0";
        JsonObject team = ActiveMissionTeam(record);
        if (team != null)
            team["commander_inventory_id"] = (string)commander["inventory_id"];
        return Json(Inventories(record));
    }

    // new_commander_inventory_id: one of the player's commanders, by inventory id.
    string ChangeTeamMemberCommander(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject commander = OwnedCommander(record, q["new_commander_inventory_id"]);
        if (commander == null)
            return Error("400", "no commander " + q["new_commander_inventory_id"]);
        return SelectCommander(record, commander);
    }

    // commander_id: the player's first commander of that kind.
    string SelectCommanderById(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject commander = record["inventories"]["commanders"].AsArray().Select(c => c.AsObject())
            .FirstOrDefault(c => (string)c["commander_id"] == q["commander_id"]);
        if (commander == null)
            return Error("400", "no commander " + q["commander_id"]);
        return SelectCommander(record, commander);
    }

    /// <summary>
    /// new_units: the active team's whole unit list, comma separated (empty for none); each unit
    /// must be one the player has, and a team takes up to five.
    /// </summary>
    string ChangeTeamMemberUnits(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        string[] units = (q["new_units"] ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (units.Length > UnitsPerMissionTeam)
            return Error("400", "a team takes up to " + UnitsPerMissionTeam + " units");
        foreach (string unit in units)
        {
            JsonObject owned = OwnedUnit(record, unit);
            if (owned == null || Int(owned["unit_count"]) < 1)
                return Error("400", "no unit " + unit);
        }
        ActiveMissionTeam(record)["units"] = new JsonArray(units.Select(u => (JsonNode)u).ToArray());
        return Json(Inventories(record));
    }

    // new_active_team: the inventory id of the team to play with.
    string ChangeTeamMemberActiveTeam(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonArray teams = record["inventories"]["mission_teams"].AsArray();
        if (!teams.Any(t => (string)t["inventory_id"] == q["new_active_team"]))
            return Error("400", "no team " + q["new_active_team"]);
        foreach (JsonNode team in teams)
            team["active"] = (string)team["inventory_id"] == q["new_active_team"] ? "1" : "0";
        return Json(Inventories(record));
    }

    // team_inventory_id: a team that is not the active one.
    string DeleteTeam(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonArray teams = record["inventories"]["mission_teams"].AsArray();
        JsonNode team = teams.FirstOrDefault(t => (string)t["inventory_id"] == q["team_inventory_id"]);
        if (team == null)
            return Error("400", "no team " + q["team_inventory_id"]);
        if ((string)team["active"] == "1")
            return Error("400", "the active team stays");
        teams.Remove(team);
        return Json(Inventories(record));
    }

    /// <summary>
    /// team: OS_Team as JSON (commanders with inventory_id and leader, units with unit_id and
    /// count). The versus team keeps the player's own figures for each member: a commander must be
    /// the player's and a unit's count at most the player's unit_count. The leader is the
    /// commander sent with leader true, else the first one.
    /// </summary>
    string SyncTeam(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        JsonObject team = JsonNode.Parse(q["team"] ?? "{}").AsObject();

        JsonArray commanders = new JsonArray();
        JsonArray sent = team["commanders"]?.AsArray() ?? new JsonArray();
        int leader = sent.Select((c, i) => (c["leader"]?.GetValue<bool>() ?? false) ? i : -1).FirstOrDefault(i => i >= 0);
        for (int i = 0; i < sent.Count; i++)
        {
            JsonObject owned = OwnedCommander(record, (string)sent[i]["inventory_id"]);
            if (owned == null)
                return Error("400", "no commander " + (string)sent[i]["inventory_id"]);
            commanders.Add(new JsonObject
            {
                ["inventory_id"] = owned["inventory_id"].DeepClone(), ["commander_id"] = owned["commander_id"].DeepClone(),
                ["exp"] = owned["exp"].DeepClone(), ["special_level"] = owned["special_level"].DeepClone(),
                ["main_unit"] = i == leader ? "1" : "0",
            });
        }

        JsonArray units = new JsonArray();
        foreach (JsonNode unit in team["units"]?.AsArray() ?? new JsonArray())
        {
            string unitId = (string)unit["unit_id"];
            int count = unit["count"].GetValue<int>();
            JsonObject owned = OwnedUnit(record, unitId);
            if (owned == null || count < 1 || count > Int(owned["unit_count"]))
                return Error("400", "not " + count + " " + unitId);
            JsonObject member = new JsonObject { ["unit_id"] = unitId, ["unit_count"] = count.ToString(CultureInfo.InvariantCulture) };
            foreach (string level in new[] { "level_attack_power", "level_attack_range", "level_defense", "level_fire_speed", "level_moving_speed" })
                member[level] = owned[level].DeepClone();
            units.Add(member);
        }

        record["my_team"] = new JsonObject { ["commanders"] = commanders, ["units"] = units };
        return Json(new JsonObject { ["my_team"] = record["my_team"].DeepClone() });
    }
}
