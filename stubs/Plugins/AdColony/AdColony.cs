// Stand-in for the AdColony SDK's AdColony class: rewarded (V4VC) videos are always available and report success one frame after being shown.
using System;

public static class AdColony
{
    // Raised after a rewarded video closes: (success, reward name, reward amount).
    public static event Action<bool, string, int> OnV4VCResult;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        Console.WriteLine("[AdColony] Configure(" + appVersion + ", " + appId + ", " + string.Join(",", zoneIds ?? new string[0]) + ")");
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return true;
    }

    public static void ShowV4VC(bool showPrePopup, string zoneId)
    {
        Console.WriteLine("[AdColony] ShowV4VC(" + showPrePopup + ", " + zoneId + ")");
        StandInUpdater.NextFrame(() =>
        {
            if (OnV4VCResult != null)
                OnV4VCResult(true, zoneId, 1);
        });
    }
}
