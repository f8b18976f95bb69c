// Stand-in for the Tapjoy SDK's Tapjoy class: always connected; user data and purchases are logged.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnVideoComplete;

        public static bool IsConnected
        {
            get { return true; }
        }

        public static void SetUserID(string userId)
        {
            Console.WriteLine("[Tapjoy] SetUserID(" + userId + ")");
        }

        public static void SetUserLevel(int level)
        {
            Console.WriteLine("[Tapjoy] SetUserLevel(" + level + ")");
        }

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
        {
            Console.WriteLine("[Tapjoy] TrackPurchase(" + productId + ", " + currencyCode + ", " + price + ", " + campaignId + ")");
        }

        // A shown placement's video ran to its end.
        internal static void RaiseVideoComplete()
        {
            if (OnVideoComplete != null)
                OnVideoComplete();
        }
    }
}
