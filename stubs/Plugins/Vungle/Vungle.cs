// Stand-in for the Vungle SDK's Vungle class: an ad is always playable, and a played ad finishes as a completed view one frame later.
using System;
using System.Collections.Generic;

public static class Vungle
{
    public static event Action<bool> adPlayableEvent;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        Console.WriteLine("[Vungle] init(" + androidAppId + ", " + iosAppId + ", " + windowsAppId + ")");
        StandInUpdater.NextFrame(() =>
        {
            if (adPlayableEvent != null)
                adPlayableEvent(true);
        });
    }

    public static bool isAdvertAvailable()
    {
        return true;
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        List<string> given = new List<string>();
        if (options != null)
            foreach (KeyValuePair<string, object> option in options)
                given.Add(option.Key + "=" + option.Value);
        Console.WriteLine("[Vungle] playAdWithOptions(" + string.Join(", ", given) + ")");
        StandInUpdater.NextFrame(() =>
        {
            // No video plays here, so nothing of it is watched and it lasts nothing.
            if (onAdFinishedEvent != null)
                onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = 0, TotalDuration = 0 });
        });
    }
}
