// Stand-in for the GameAnalytics SDK's GameAnalytics class: design and business events are logged.
using System;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Unlike the real SDK, no event is queued or sent to the GameAnalytics servers.
    /// </summary>
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[GameAnalytics] NewDesignEvent(" + eventName + ")");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[GameAnalytics] NewDesignEvent(" + eventName + ", " + eventValue + ")");
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            Console.WriteLine("[GameAnalytics] NewBusinessEventGooglePlay(" + currency + ", " + amount + ", " + itemType + ", " + itemId + ", " + cartType + ", " + receipt + ", " + signature + ")");
        }
    }
}
