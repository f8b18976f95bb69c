// Stands in for the game's own server: the settings panel's APIs (receiving tickets, deleting the account).
using System.Collections.Specialized;
using System.Text.Json.Nodes;

public sealed partial class GameServer
{
    /// <summary>
    /// allow (1 or 0) becomes the user's allow_send_ticket; the answer is the user row, from which
    /// the settings panel reads allow_send_ticket back.
    /// </summary>
    string AllowReceivingTickets(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        record["user"]["allow_send_ticket"] = q["allow"] == "1" ? "1" : "0";
        return Json(new JsonObject { ["user"] = User(record, Now()) });
    }

    /// <summary>
    /// Removes the player's record; a later login of the same uid starts a new one.
    /// </summary>
    string DeleteAccount(NameValueCollection q)
    {
        if (!players.Remove(q["uid"] ?? string.Empty))
            return NotLoggedIn(q);
        return Json(new JsonObject { ["result"] = "ok" });
    }
}
