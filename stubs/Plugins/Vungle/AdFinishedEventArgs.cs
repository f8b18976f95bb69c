// Stand-in for the Vungle SDK's AdFinishedEventArgs: how a played ad ended.
public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }

    // Seconds of the ad that were watched.
    public double TimeWatched { get; set; }

    // Length of the ad in seconds.
    public double TotalDuration { get; set; }
}
