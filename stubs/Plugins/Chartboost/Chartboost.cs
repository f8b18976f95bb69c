// Stand-in for the Chartboost SDK's Chartboost class: interstitials are always cached and ready; showing one only logs.
using System;

namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial;

        public static void cacheInterstitial(CBLocation location)
        {
            Console.WriteLine("[Chartboost] cacheInterstitial(" + location + ")");
            StandInUpdater.NextFrame(() =>
            {
                if (didCacheInterstitial != null)
                    didCacheInterstitial(location);
            });
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return true;
        }

        public static void showInterstitial(CBLocation location)
        {
            Console.WriteLine("[Chartboost] showInterstitial(" + location + ")");
        }
    }
}
