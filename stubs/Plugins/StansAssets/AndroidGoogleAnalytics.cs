// Stand-in for Stan's Assets' AndroidGoogleAnalytics: tracking and events are logged.
using System;

public class AndroidGoogleAnalytics : SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>
{
    public void StartTracking()
    {
        Console.WriteLine("[GoogleAnalytics] StartTracking()");
    }

    public void SendEvent(string category, string action, string label)
    {
        Console.WriteLine("[GoogleAnalytics] SendEvent(" + category + ", " + action + ", " + label + ")");
    }
}
