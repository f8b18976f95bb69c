// Stand-in for the Facebook SDK's FB (pre-7 API): signs in the one local user from StandInSettings (fails when none is set), keeps the session on the device as the SDK does, and answers the Graph calls "me" and "me/friends" (the user's friends who play the game, from StandInSettings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class FB
{
    static bool s_LoggedIn;
    static string s_AccessToken;

    public static bool IsLoggedIn
    {
        get { return s_LoggedIn; }
    }

    public static string AccessToken
    {
        get { return s_AccessToken; }
    }

    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        Console.WriteLine("[Facebook] FB.Init()");
        StandInUpdater.NextFrame(() =>
        {
            // The session of the last login comes back while the same user is set.
            string token = StandInSettings.HasSignInUser ? "standin-fb-token-" + StandInSettings.SignInUserId : null;
            s_LoggedIn = token != null && File.Exists(SessionFile()) && File.ReadAllText(SessionFile()) == token;
            s_AccessToken = s_LoggedIn ? token : null;
            if (onInitComplete != null)
                onInitComplete();
        });
    }

    public static void Login(string scope, Action<FBResult> callback)
    {
        Console.WriteLine("[Facebook] FB.Login(" + scope + ")");
        StandInUpdater.NextFrame(() =>
        {
            FBResult result;
            if (StandInSettings.HasSignInUser)
            {
                s_LoggedIn = true;
                s_AccessToken = "standin-fb-token-" + StandInSettings.SignInUserId;
                File.WriteAllText(SessionFile(), s_AccessToken);
                result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "access_token", s_AccessToken } }), null);
            }
            else
            {
                s_LoggedIn = false;
                s_AccessToken = null;
                result = new FBResult(string.Empty, "No user to sign in (GAME_SIGNIN_USER_ID is not set)");
            }
            if (callback != null)
                callback(result);
        });
    }

    public static void Logout()
    {
        Console.WriteLine("[Facebook] FB.Logout()");
        s_LoggedIn = false;
        s_AccessToken = null;
        File.Delete(SessionFile());
    }

    // Where the SDK keeps its session on the device.
    static string SessionFile()
    {
        return Path.Combine(Application.persistentDataPath, "facebook-session");
    }

    // As the Graph API answers me/friends: only the friends who use the app, each with its id and name.
    static List<Dictionary<string, string>> Friends()
    {
        List<Dictionary<string, string>> friends = new List<Dictionary<string, string>>();
        foreach (string pair in (StandInSettings.SignInUserFriends ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            string[] idAndName = pair.Split(':', 2);
            friends.Add(new Dictionary<string, string> { { "id", idAndName[0] }, { "name", idAndName[idAndName.Length - 1] } });
        }
        return friends;
    }

    public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
    {
        Console.WriteLine("[Facebook] FB.API(" + query + ", " + method + ")");
        StandInUpdater.NextFrame(() =>
        {
            if (callback != null)
                callback(answer(query));
        });
    }

    static FBResult answer(string query)
    {
        if (!s_LoggedIn)
            return new FBResult(string.Empty, "Not logged in");
        string path = (query ?? string.Empty).Split('?')[0].Trim('/');
        if (path == "me")
        {
            Dictionary<string, string> me = new Dictionary<string, string>
            {
                { "id", StandInSettings.SignInUserId },
                { "name", StandInSettings.SignInDisplayName }
            };
            return new FBResult(JsonSerializer.Serialize(me), null);
        }
        if (path == "me/friends")
            return new FBResult(JsonSerializer.Serialize(new Dictionary<string, List<Dictionary<string, string>>> { { "data", Friends() } }), null);
        return new FBResult(string.Empty, "Unsupported Graph API query: " + query);
    }
}
