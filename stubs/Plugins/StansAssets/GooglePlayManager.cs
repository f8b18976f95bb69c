// Stand-in for Stan's Assets' GooglePlayManager: the signed-in Google Play player; the friends list is always empty.
using System;
using System.Collections.Generic;

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    readonly List<string> m_FriendsList = new List<string>();

    public static event Action<GP_AchievementResult> ActionAchievementUpdated;
    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GooglePlayResult> ActionScoresListLoaded;
    public static event Action<GooglePlayGiftRequestResult> ActionSendGiftResultReceived;
    public static event Action<List<GPGameRequest>> ActionPendingGameRequestsDetected;
    public static event Action<List<GPGameRequest>> ActionGameRequestsAccepted;
    public static event Action<string> ActionOAuthTokenLoaded;
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;
    public static event Action<GooglePlayResult> ActionAchievementsLoaded;
    public static event Action<GooglePlayResult> ActionFriendsListLoaded;

    // The signed-in player, or null.
    public GooglePlayerTemplate player { get; private set; }

    // The Google account of the signed-in player (its id here), or null.
    public string currentAccount
    {
        get { return player != null ? player.playerId : null; }
    }

    // Ids of the player's friends (none here).
    public List<string> friendsList
    {
        get { return m_FriendsList; }
    }

    public void LoadFriends()
    {
        Console.WriteLine("[GooglePlay] LoadFriends()");
        string response = player != null ? "SUCCESS" : "NOT_SIGNED_IN";
        StandInUpdater.NextFrame(() =>
        {
            if (ActionFriendsListLoaded != null)
                ActionFriendsListLoaded(new GooglePlayResult(response));
        });
    }

    public GooglePlayerTemplate GetPlayerById(string playerId)
    {
        return player != null && player.playerId == playerId ? player : null;
    }

    internal void setPlayer(GooglePlayerTemplate signedIn)
    {
        player = signedIn;
    }
}
