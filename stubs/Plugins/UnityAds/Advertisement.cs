// Stand-in for Unity Ads' Advertisement: always supported and ready; a shown ad finishes one frame later.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string appId, bool testMode)
        {
            Console.WriteLine("[UnityAds] Initialize(" + appId + ", " + testMode + ")");
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[UnityAds] Show(" + placementId + ", gamerSid=" + (options != null ? options.gamerSid : null) + ")");
            StandInUpdater.NextFrame(() =>
            {
                // The callback here always gets ShowResult.Finished, while Unity Ads can also
                // report Skipped or Failed.
                if (options != null && options.resultCallback != null)
                    options.resultCallback(ShowResult.Finished);
            });
        }
    }
}
