// Stands in for the game's own server: listens on the config's address and answers the game's API paths.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// The game's server, in memory: players are created at their first login from seed.json's
/// new_player record and every request is applied to that record. Requests are answered one at a
/// time on a background thread. Signatures (sig, cks, chk, checksum) are not verified.
/// </summary>
public sealed partial class GameServer : IDisposable
{
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly HttpListener listener = new HttpListener();
    readonly Thread thread;
    readonly object sync = new object();
    readonly Dictionary<string, Func<NameValueCollection, string>> apis;
    readonly Dictionary<string, JsonObject> players = new Dictionary<string, JsonObject>();
    readonly JsonObject seed;
    readonly JsonObject settings;
    readonly string levelText;
    readonly string levelVer;
    JsonNode level;
    readonly byte[] encryptKey;
    readonly byte[] encryptIv;
    readonly string playersFile;
    readonly string seedVersion;

    /// <summary>
    /// While set, get_datafile.php answers an error, so the game falls back to its cached or
    /// built-in level.
    /// </summary>
    public bool LevelUnavailable { get; set; }

    // The level's tables (prices, rewards, settings), as the game reads them.
    JsonNode Level
    {
        get { return level ?? (level = JsonNode.Parse(levelText)["level"]); }
    }

    /// <summary>
    /// The live record of a player (sections user, money, inventories, my_team, ...), or null
    /// before that player's first login.
    /// </summary>
    public JsonObject Player(string uid)
    {
        lock (sync)
            return players.TryGetValue(uid, out JsonObject record) ? record : null;
    }

    /// <summary>
    /// Reads the address from DorroRixConfig_live.asset and the level from DefaultLevel/level.txt
    /// in resourcesFolder, then starts listening. With a playersFile, the players are read from it
    /// and written back after each request, so they outlive the program as a server's would.
    /// </summary>
    public static GameServer Start(string resourcesFolder, string playersFile = null)
    {
        JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(resourcesFolder, "DorroRixConfig_live.asset")))["fields"];
        string level = File.ReadAllText(Path.Combine(resourcesFolder, "DefaultLevel", "level.txt"));
        return new GameServer(config, level, playersFile);
    }

    GameServer(JsonNode config, string level, string playersFile)
    {
        this.playersFile = playersFile;
        using (Stream stream = typeof(GameServer).Assembly.GetManifestResourceStream("seed.json"))
            seed = JsonNode.Parse(stream).AsObject();
        settings = seed["settings"].AsObject();
        levelText = level;
        levelVer = JsonNode.Parse(level)["level"]["ver"].ToString();
        // The seed's checksum, with the level's version: what the kept players were made from.
        using (MD5 md5 = MD5.Create())
            seedVersion = levelVer + "-" + Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(seed.ToJsonString())));
        encryptKey = Encoding.UTF8.GetBytes((string)config["encrypt_key"]);
        encryptIv = Encoding.UTF8.GetBytes((string)config["encrypt_iv"]);
        apis = Apis();

        long now = Now();
        foreach (JsonNode other in seed["players"].AsArray())
        {
            JsonObject record = NewRecord(now);
            Merge(record, other.AsObject());
            JsonObject user = record["user"].AsObject();
            // Names are kept as the game sends them, encrypted with the config's key.
            user["nick_name"] = Encrypt((string)user["nick_name"]);
            user["thumb_url"] = Encrypt((string)user["thumb_url"]);
            players[(string)user["uid"]] = record;
        }
        // Players kept from another seed would not fit this one: the file then starts afresh.
        JsonNode kept = playersFile != null && File.Exists(playersFile) ? JsonNode.Parse(File.ReadAllText(playersFile)) : null;
        if (kept != null && (string)kept["seed"] == seedVersion)
            foreach (KeyValuePair<string, JsonNode> player in kept["players"].AsObject())
                players[player.Key] = player.Value.DeepClone().AsObject();

        listener.Prefixes.Add("http://" + (string)config["live_server"] + "/");
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        thread.Start();
    }

    public void Stop()
    {
        if (!listener.IsListening)
            return;
        listener.Stop();
        listener.Close();
        thread.Join();
    }

    public void Dispose()
    {
        Stop();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        string name = context.Request.Url.AbsolutePath.TrimStart('/');
        string body;
        lock (sync)
        {
            try
            {
                body = apis.TryGetValue(name, out Func<NameValueCollection, string> api)
                    ? api(context.Request.QueryString)
                    : Error("404", "unknown api " + name);
            }
            catch (Exception e)
            {
                body = Error("500", name + ": " + e.Message);
            }
            if (playersFile != null)
            {
                JsonObject all = new JsonObject();
                foreach (KeyValuePair<string, JsonObject> p in players)
                    all[p.Key] = p.Value.DeepClone();
                Directory.CreateDirectory(Path.GetDirectoryName(playersFile));
                File.WriteAllText(playersFile, new JsonObject { ["seed"] = seedVersion, ["players"] = all }.ToJsonString());
            }
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        try
        {
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (HttpListenerException)
        {
            // The game gave up on the request.
        }
    }

    static string Json(JsonNode node)
    {
        return node.ToJsonString(jsonOptions);
    }

    static string Error(string code, string message)
    {
        return Json(new JsonObject { ["err_code"] = code, ["err_msg"] = message });
    }

    /// <summary>
    /// The server's clock in Unix seconds: the wall clock, unless the start program or a test
    /// sets one that follows the game's frames.
    /// </summary>
    public static Func<long> Clock = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    static long Now()
    {
        return Clock();
    }

    /// <summary>
    /// A copy of the seed's new_player record, its clock starting now.
    /// </summary>
    JsonObject NewRecord(long now)
    {
        JsonObject record = seed["new_player"].DeepClone().AsObject();
        record["state"]["ticket_charged_at"] = now.ToString();
        // The tournament round its scores are of, and the one it joined in.
        string round = (string)World(now)["round"];
        record["state"]["scores_round"] = round;
        record["state"]["since_round"] = round;
        return record;
    }

    /// <summary>
    /// Copies each value of from into to; objects are merged key by key, anything else replaced.
    /// </summary>
    static void Merge(JsonObject to, JsonObject from)
    {
        foreach (KeyValuePair<string, JsonNode> pair in from)
        {
            if (pair.Value is JsonObject part && to[pair.Key] is JsonObject target)
                Merge(target, part);
            else
                to[pair.Key] = pair.Value?.DeepClone();
        }
    }

    /// <summary>
    /// A copy of node in which each text of several languages (an object of "en", "ko") is the one
    /// of lang, the English one where lang has none: the texts the game shows as they come.
    /// </summary>
    static JsonNode Localized(JsonNode node, string lang)
    {
        if (node is JsonArray list)
            return new JsonArray(list.Select(item => Localized(item, lang)).ToArray());
        if (!(node is JsonObject texts))
            return node?.DeepClone();
        if (texts["en"] is JsonValue)
            return (texts[lang ?? "en"] ?? texts["en"]).DeepClone();
        JsonObject copy = new JsonObject();
        foreach (KeyValuePair<string, JsonNode> pair in texts)
            copy[pair.Key] = Localized(pair.Value, lang);
        return copy;
    }

    /// <summary>
    /// The game's own cipher for names (BRANELORCryptography.Encrypt): AES-CBC with the config's
    /// key and IV, Base64 with '+' written as '!'.
    /// </summary>
    string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = encryptKey;
            byte[] encrypted = aes.EncryptCbc(Encoding.UTF8.GetBytes(text ?? string.Empty), encryptIv);
            return Convert.ToBase64String(encrypted).Replace("+", "!");
        }
    }
}
