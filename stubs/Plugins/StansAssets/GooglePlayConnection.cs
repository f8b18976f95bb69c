// Stand-in for Stan's Assets' GooglePlayConnection: Connect signs in the one local user from StandInSettings one frame later, and fails when none is set.
using System;

public class GooglePlayConnection : SA.Common.Pattern.Singleton<GooglePlayConnection>
{
    public static event Action ActionPlayerConnected;

    public static event Action ActionPlayerDisconnected;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        Console.WriteLine("[GooglePlay] Connect()");
        StandInUpdater.NextFrame(() =>
        {
            GooglePlayConnectionResult result;
            if (StandInSettings.HasSignInUser)
            {
                GooglePlayManager.Instance.setPlayer(new GooglePlayerTemplate(StandInSettings.SignInUserId, StandInSettings.SignInDisplayName, string.Empty));
                result = new GooglePlayConnectionResult(true, "SUCCESS");
                if (ActionPlayerConnected != null)
                    ActionPlayerConnected();
            }
            else
            {
                GooglePlayManager.Instance.setPlayer(null);
                result = new GooglePlayConnectionResult(false, "SIGN_IN_FAILED");
            }
            if (ActionConnectionResultReceived != null)
                ActionConnectionResultReceived(result);
        });
    }

    public void Disconnect()
    {
        Console.WriteLine("[GooglePlay] Disconnect()");
        bool wasConnected = GooglePlayManager.Instance.player != null;
        GooglePlayManager.Instance.setPlayer(null);
        if (wasConnected && ActionPlayerDisconnected != null)
            ActionPlayerDisconnected();
    }
}
